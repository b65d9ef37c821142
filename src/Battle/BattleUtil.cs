using System;

namespace Battle
{
	/// <summary>
	/// バトル用の計算ユーティリティ.
	/// ヘックスは奇数行が半マス右にずれる配置 (MEMapControl.GetHex2Pos と同じ).
	/// 相対位置 (攻撃範囲など) は偶数行を基準に書かれたオフセットとして扱う (MEMapSelect.SelectHex と同じ).
	/// </summary>
	public static class BattleUtil
	{
		/// <summary>
		/// 1秒あたりのバトルフレーム数.
		/// </summary>
		public const int BATTLE_FRAME_RATE = 30;

		/// <summary>
		/// 1方向あたりの角度.
		/// </summary>
		public const float DIRECTION_ANGLE = 60.0f;

		/// <summary>
		/// 方向から角度 (度数法、右が0で反時計回り) を求める.
		/// </summary>
		public static float GetAngleFromDirection(Direction dir)
		{
			return (int)dir * DIRECTION_ANGLE;
		}

		/// <summary>
		/// 角度から一番近い方向を求める.
		/// </summary>
		public static Direction GetDirectionFromAngle(float angle)
		{
			// 0～360に丸めてから60度単位で四捨五入する (359.9 は Right)
			float _angle = angle % 360.0f;
			if (_angle < 0.0f)
			{
				_angle += 360.0f;
			}
			int _index = (int)Math.Floor(_angle / DIRECTION_ANGLE + 0.5f);
			return (Direction)(_index % (int)Direction.DIRECTION_NUM);
		}

		/// <summary>
		/// あるヘックスから別のヘックスへ向かう方向を求める.
		/// 隣接していないヘックスでも中心同士の角度に一番近い方向を返す. 同じヘックスなら Right.
		/// </summary>
		public static Direction GetDirection(Vector2i from, Vector2i to)
		{
			// ヘックス中心の位置 (横1マス=1.0、縦1行=0.75、奇数行は0.5右)
			double _dx = (to.x + 0.5 * (to.y & 1)) - (from.x + 0.5 * (from.y & 1));
			double _dy = (to.y - from.y) * 0.75;
			if (_dx == 0.0 && _dy == 0.0)
			{
				return Direction.Right;
			}
			double _angle = Math.Atan2(_dy, _dx) * 180.0 / Math.PI;
			return GetDirectionFromAngle((float)_angle);
		}

		/// <summary>
		/// 2つのヘックス間の距離 (隣が1).
		/// </summary>
		public static int HexDisntance(Vector2i a, Vector2i b)
		{
			int _aq, _ar, _bq, _br;
			ToAxial(a.x, a.y, out _aq, out _ar);
			ToAxial(b.x, b.y, out _bq, out _br);
			int _dq = _aq - _bq;
			int _dr = _ar - _br;
			return (Math.Abs(_dq) + Math.Abs(_dr) + Math.Abs(_dq + _dr)) / 2;
		}

		/// <summary>
		/// 開始ヘックスに相対位置 (偶数行基準のオフセット) を足したヘックスを求める.
		/// 例: (3,1) に (0,1) を足すと (4,2) (奇数行からの奇数行差は1つ右にずれる).
		/// </summary>
		public static Vector2i HexOffset(Vector2i startPos, Vector2i offset)
		{
			int _sq, _sr, _oq, _or;
			ToAxial(startPos.x, startPos.y, out _sq, out _sr);
			ToAxial(offset.x, offset.y, out _oq, out _or);
			return FromAxial(_sq + _oq, _sr + _or);
		}

		/// <summary>
		/// HexOffset の逆: 相対位置を足すと targetPos になるヘックスを求める.
		/// </summary>
		public static Vector2i HexOffsetReverse(Vector2i targetPos, Vector2i offset)
		{
			int _tq, _tr, _oq, _or;
			ToAxial(targetPos.x, targetPos.y, out _tq, out _tr);
			ToAxial(offset.x, offset.y, out _oq, out _or);
			return FromAxial(_tq - _oq, _tr - _or);
		}

		/// <summary>
		/// Right 向き基準の相対位置を、指定方向に向けた相対位置に回転する (60度単位で反時計回り).
		/// </summary>
		public static Vector2i HexRotate(Direction dir, Vector2i range)
		{
			int _q, _r;
			ToAxial(range.x, range.y, out _q, out _r);
			int _count = (int)dir % (int)Direction.DIRECTION_NUM;
			if (_count < 0)
			{
				_count += (int)Direction.DIRECTION_NUM;
			}
			for (int i = 0; i < _count; ++i)
			{
				// 60度回転: Right(1,0) → TopRight(0,1) → TopLeft(-1,1) ...
				int _work = _q;
				_q = -_r;
				_r = _work + _r;
			}
			return FromAxial(_q, _r);
		}

		/// <summary>
		/// ミリ秒をバトルフレーム数に変換する (端数切り捨て).
		/// </summary>
		public static int MilliSecToBattleFrame(int msec)
		{
			return (int)((long)msec * BATTLE_FRAME_RATE / 1000);
		}

		/// <summary>
		/// min以上max以下の乱数を返す.
		/// 両端末で同じ結果になるように、バトル開始時にシードを合わせた mt19937 から取得する.
		/// </summary>
		public static int RandomRange(int min, int max)
		{
			if (max < min)
			{
				int _work = min;
				min = max;
				max = _work;
			}
			ulong _width = (ulong)((long)max - min + 1);
			return (int)(min + (long)(mt19937.genrand() % _width));
		}

		/// <summary>
		/// 指定した小数桁で四捨五入する (0.5 は0から遠い方へ).
		/// 10進数で丸めるので、端末による誤差が出ない.
		/// </summary>
		public static float ToHalfAdjust(float value, int digits)
		{
			// decimal に入らない値はそのまま返す
			if (float.IsNaN(value) || float.IsInfinity(value) || 1e20f < Math.Abs(value))
			{
				return value;
			}
			return (float)Math.Round((decimal)value, digits, MidpointRounding.AwayFromZero);
		}

		/// <summary>
		/// 偶数行基準のオフセット座標を軸座標 (q, r) に変換する.
		/// </summary>
		private static void ToAxial(int x, int y, out int q, out int r)
		{
			q = x - ((y - (y & 1)) / 2);
			r = y;
		}

		/// <summary>
		/// 軸座標をオフセット座標に戻す.
		/// </summary>
		private static Vector2i FromAxial(int q, int r)
		{
			return new Vector2i(q + ((r - (r & 1)) / 2), r);
		}
	}
}
