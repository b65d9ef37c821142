namespace DrariLia
{
    //! サウンドタイプ
	public enum SoundType
    {
        /// <summary>
        /// Values start at 0 and can serve as indexes; Unknown stays last.
        /// </summary>
        BGM = 0,        //! BGM
        SE,             //! SE
        VOICE,          //! VOICE
        OneShot,        //! ワンショット
        Unknown,        //! 不明
    }
}
