/*
 * Runs the window where the player picks which character fills one seat of a formation team.
 * SetData must run first: it stores the server character dictionary and control parameters, marks
 * the characters that sit in the temporary platoon, fills the icon and status panels, and builds
 * the filtered list. Tapping a list item previews the change in the status panel and enables the
 * decide button. OnClickButtonDecide then rewrites the seat assignments in the temporary platoon,
 * sets the edit flag and returns to the previous scene. The sort dialog stores its choices in
 * RuntimeData, and CreateList and the back button both read that shared state.
 */
using System.Collections.Generic;
using UnityEngine;
using DrariLia;
using LantaTec;

//---------------------------------------------------------------------------------------
/**
* FormationCharaCompositionController
*/
//---------------------------------------------------------------------------------------
public class FormationCharaCompositionController : AppWindowBase, IWindowController
{
    /// <summary>
    /// OnClickButtonDecide reads the list items back from this adapter and takes the first one
    /// whose selected flag is set.
    /// </summary>
    [SerializeField, DisplayName("ListItemAdapter")]
    private ListItemAdapter     m_Adapter;
    [SerializeField, DisplayName("CharaIcon")]
    private CharaIcon           m_CharaIcon;
    [SerializeField, DisplayName("FormationCharaCompositionInfo")]
    private FormationCharaCompositionInfo m_Status;

    [SerializeField, DisplayName("ソートボタンラベル")]
    private UILabel             m_LabelSortButton;
    [SerializeField, DisplayName("決定ボタン")]
    private UIButton			m_ButtonDecide;
    [SerializeField, DisplayName("Nothing(GameObject)")]
    private GameObject          m_ObjNothing;
	/// <summary>
	/// Looked up in Awake from a child of m_ObjNothing. It stays null when that object is missing
	/// or has no UILabel child, so CreateList checks it before use.
	/// </summary>
	private UILabel             m_LabelNothing;

    //! サーバデータ
    private FormationScene.FormationServerData  m_ServerData = null;
    //! 制御用パラメータ
    private FormationScene.FormationCtrlParam   m_CtrlParam = null;

    //! ソートコントローラ
    private CmnSortController m_CtrlSort = null;

    //! ダイアログ
    private AppDialog					m_Dialog   = null;

    //! キャラデータ
    private CharaData					m_CharaData = null;

    //! Iconキャラ
    private string m_IconCharaTexPath = string.Empty;

    //----------------------------------------------
    /**
	* @brief	Awake
	* @param	none
	* @retval	none
	*/
    //----------------------------------------------
    public override void Awake()
    {
        base.Awake();

       // The label has to be cached here, before SetData, because CreateList uses it to show the
       // empty-list text.
       if(m_ObjNothing != null)
        {
            m_LabelNothing = m_ObjNothing.GetComponentInChildren<UILabel>();
        }
    }

    public void Enable()
    {
        this.gameObject.SetActive(true);
    }

    /// <summary>
    /// Disable this instance.
    /// </summary>
    public void Disable()
    {
        this.gameObject.SetActive(false);
    }

    //----------------------------------------------
    /**
	* @brief	クローズ
	* @param	deleteEnable 削除同時実行
	* @retval	none
	*/
    //----------------------------------------------
    public override void Close(bool deleteEnable = false)
    {
        // This releases the texture registered in SetData, but only when a path was built there,
        // which needs a seated character. With an empty path nothing is removed.
        if (string.IsNullOrEmpty(m_IconCharaTexPath) == false)
        {
            AppScene data = SceneBase.Instance as AppScene;
            data.RemoveUseTextureList(m_CharaIcon.IconTexture, m_IconCharaTexPath);
        }

        base.Close(deleteEnable);
    }

    //----------------------------------------------
    /**
	* @brief	配置中小隊キャラクターを設定
	* @param	none
	* @retval	none
	*/
	//----------------------------------------------
    private void SetAffiliationPlatoon()
    {
        // Without server data the method returns before clearing any flags, so flags left from an
        // earlier call remain.
        if (m_ServerData == null)
        {
            return;
        }

        //------------------------
        // サーバキャラデータ
        //------------------------
        foreach (KeyValuePair<int, CharaData> data in m_ServerData.m_DictChara)
        {
            // Every flag is cleared first so that marks from an earlier platoon do not survive.
            // After that, only card ids found in both the platoon and the dictionary are set. For
            // example, if the platoon holds cards 10 and 12 and the dictionary has 10 and 11, card
            // 10 becomes true, card 11 becomes false, and card 12 is ignored.
            data.Value.IsAffiliationPlatoon = false;
        }

        PlatoonData platoonData = m_CtrlParam.m_PlatoonTempData;
        if (platoonData != null)
        {
            foreach (TeamData team in platoonData.teamArray)
            {
			    foreach (TeamCharaData data in team.charaArray)
			    {
				    if (!data.IsEmpty)
				    {
					    int card_id = data.data.card_id;
					    if (m_ServerData.m_DictChara.ContainsKey(card_id))
					    {
                            m_ServerData.m_DictChara[card_id].IsAffiliationPlatoon = true;
					    }
				    }
			    }
            }
        }
    }

    //----------------------------------------------
    /**
	* @brief	リストデータを設定
	* @param	none
	* @retval	none
	*/
    //----------------------------------------------
    public void SetData(FormationScene.FormationServerData serverData, FormationScene.FormationCtrlParam ctrlParam)
    {
        //------------------------
        // メニューへ飛ぶ
        //------------------------
        SettingMenu();

        // Both references must be stored before SetAffiliationPlatoon and CreateList run, because
        // both methods dereference them.
        m_ServerData = serverData;
        m_CtrlParam = ctrlParam;

        // The seat's current occupant, or null for an empty seat. Later code treats null as
        // meaning there is nothing to take down.
        m_CharaData = m_CtrlParam.m_CharaData;

        //戻るボタンの設定
         if( FrontMenu.Instance != null)
        {
            // Routes the header's back button here, so that pending changes trigger the
            // confirmation dialog instead of leaving at once.
            FrontMenu.Instance.Header.ButtonBackFunction = OnClickButtonBack;
        }

        //------------------------
        // サーバキャラデータ
        //------------------------
        SetAffiliationPlatoon();

        //------------------------
        // キャラアイコン
        //------------------------
        if (m_CharaIcon != null)
        {
            if (m_CharaData != null)
            {
                // The path is built only for an occupied seat. Otherwise m_IconCharaTexPath keeps
                // its previous value, which starts out empty.
                m_IconCharaTexPath = AppUtil.GetPathCharaTexture(m_CharaData.resource, ECharaTextureType.eFull, m_CharaData.resource_type);
            }

            AppScene data = SceneBase.Instance as AppScene;
            data.RegisterUseTextureList(m_CharaIcon.IconTexture, m_IconCharaTexPath);
            
            m_CharaIcon.SetData(m_CtrlParam.m_SeatData, m_CharaData,null);
        }
        
        //------------------------
        // ステータス
        //------------------------
        if (m_Status != null)
        {
            // Shows the team as it is now. OnClickButtonListItem later calls the three-argument
            // overload to compare it with a preview.
            m_Status.SetData( m_CharaData, m_CtrlParam.m_TeamData );
        }

        //------------------------
        // リスト生成
        //------------------------
        CreateList();

        //------------------------
        // ソートボタンラベル
        //------------------------
        m_LabelSortButton.SafeText(GetSortTypeName(RuntimeData.FormationCharaSortTypeChara));

        //決定ボタンを無効
        if (m_ButtonDecide != null)
        {
            // The button stays off until a list item is tapped. A new selection is required each
            // time the list is rebuilt.
            m_ButtonDecide.SetEnableAll(false);
        }

        //------------------------
        // チュートリアル
        //------------------------
        if (AppUtil.IsNeedTutorial(75))
        {
            // The tutorial plays only while AppUtil still reports it as needed.
            PlayTutorial(75, "formation_chara");
        }
    }

    //---------------------------------------------------------------------------------------
    /**
	* リストの生成
	*/
	//---------------------------------------------------------------------------------------
	private void CreateList()
	{
		// Without an adapter, nothing is cleared or built, and the empty-list object keeps its
		// current state.
		if (m_Adapter != null)
		{
			//配置中小隊を取得
			PlatoonData platoonData = m_CtrlParam.m_PlatoonTempData;

			//	Listを初期化
			m_Adapter.Clear();

            List<CharaData> list = new List<CharaData>();

			// The refine value picks the filter. Case 1 and case 7 match entries offered by
			// GetSortParamCheckBox. Any other value, including 0 for "all", keeps every candidate
			// that passed the null and forbidden checks.
			int refine = RuntimeData.FormationCharaSortTypeRefine;

			foreach (KeyValuePair<int, CharaData> data in m_ServerData.m_DictChara)
			{
				CharaData chara = data.Value;
				// Null entries and characters flagged as forbidden_formation are dropped whatever
				// the filter.
				if (chara == null || chara.forbidden_formation)
				{
					continue;
				}

				//対象キャラをリストに含めるかどうか
				bool isSame = true;

				switch (refine)
				{
				// The filter drops a card of another character when that character already sits in
				// the platoon on a different card. Example: the seat holds character 5 on card
				// 100, the candidate is card 200 of character 7, and card 300 of character 7 is in
				// the platoon, so card 200 is dropped. Card 300 itself stays, card 101 of
				// character 5 stays, and card 100 is dropped as the current occupant.
				case 1: //キャラの絞込み

					//選択キャラと対象キャラが違う場合に、小隊やチームの重複を判定する
					if (m_CharaData != null && m_CharaData.character_id != chara.character_id)
					{
						bool isRefine = false;

						// カードIDの重複判定
						if (AppUtil.FindPlatoonCardID(platoonData, chara.card_id) == null)
						{ //小隊の中に対象キャラがいない

							// キャラIDの重複判定
							if (AppUtil.FindPlatoonCharacterID(platoonData, chara.character_id) != null)
							{ //小隊の中にキャラは存在する

								isRefine = true;
							}
						}

						if (isRefine)
						{
							isSame = false;
						}
					}
                    else if (m_CharaData != null && m_CharaData.card_id == chara.card_id)
                    {   //同じカードIDは除外
                        isSame = false;
                    }
					
					break;

				case 7: //小隊未配置キャラクターの絞込み
					// Keeps only the characters that SetAffiliationPlatoon did not mark as sitting
					// in the platoon.
					isSame = !chara.IsAffiliationPlatoon;
					break;
				}
				
				if (isSame)
				{
					list.Add(chara);
				}
			}

            // The null entry at index 0 becomes the remove item. A leader or flagged team gets it
            // only when the seat is not indispensable. Every other team always gets it.
            if (m_CtrlParam.m_TeamData.IsLeader || m_CtrlParam.m_TeamData.Flag)
            {
                if (m_CtrlParam.m_SeatData.indispensable)
                {
                    //リーダーはリムーブできない
                }
                else
                {
                    list.Insert(0, null);
                }
            }
            else
            {
                list.Insert(0, null);
            }

            // Because of the remove entry, count is usually at least 1. Zero happens only for an
            // indispensable seat with no candidates left, which shows the empty message.
            int count = list.Count;
			if (count > 0)
			{
                FormationCharaCompositionListItem.Data[] datas = new FormationCharaCompositionListItem.Data[count];
                for (int i = 0; i < count; ++i)
				{
					CharaData chara = list[i];
                    if (chara == null)
                    {
                        // Marks the null entry as the remove choice. The same null later reaches
                        // OnClickButtonListItem and OnClickButtonDecide as "take the occupant
                        // down".
                        datas[i].removed = true;
                    }
                    else
                    {
                        datas[i].removed = false;
                    }
                    // Every item gets the same platoon reference and the same occupant card id, or
                    // -1 for an empty seat. Items differ only in data and removed.
                    datas[i].platoonData = m_CtrlParam.m_PlatoonTempData;       //キャラの重複判定のために小隊データを格納
					datas[i].data		= chara;
					datas[i].card_id	= (m_CharaData != null) ? m_CharaData.card_id : -1;
					datas[i].selected	= false;
					// The item calls back here on a tap with its data and removed flag, and on a
					// long press with its data.
					datas[i].onClickButton	= OnClickButtonListItem;
					datas[i].onLongPress = OnLongPress;
				}
				// The adapter receives Compare for the initial order. OnClickButtonSortDecide
				// reuses the same comparer when only the sort type changes.
				m_Adapter.Create(datas, FormationCharaCompositionListItem.Compare);


                if (m_ObjNothing != null)
                {
                    m_ObjNothing.SafeActive(false);
                }
			}
			else
			{
				//リストアイテムの表示はなし

				if (m_ObjNothing != null)
				{
                    m_ObjNothing.SafeActive(true);

					if (m_LabelNothing != null)
					{
						// Text 60501 of the "Formation" group is shown when there is nothing to
						// list.
						m_LabelNothing.SafeText(TextData.GetText("Formation", 60501));
					}
				}
			}
		}
	}

    //----------------------------------------------
    /**
	* @brief	リストアイテムのボタンを押した場合
	* @param	none
	* @retval	none
	*/
    //----------------------------------------------
	private void OnClickButtonListItem(CharaData data, bool remove)
	{
		//-------------------------
        //	ステータス情報へ表示
		//-------------------------
		if (m_Status != null)
		{
            // Two separate TeamData objects are filled from the current team. Only setTeamData
            // gets the tentative change, so m_CtrlParam.m_TeamData is not edited by a preview.
            TeamData befTeamData = new TeamData();
            befTeamData.Copy(m_CtrlParam.m_TeamData);

			TeamData setTeamData = new TeamData();
			setTeamData.Copy(m_CtrlParam.m_TeamData);

			if (data != null)
			{
                //編成対象サーバキャラデータを削除
                if (m_CharaData != null)
                {
                    // For a swap, the occupant's card is taken down before the new character
                    // boards at the control seat type. The remove item only takes the occupant
                    // down.
                    setTeamData.TakeDown(m_CharaData.card_id);
                }

                //キャラデータを搭乗させる
                setTeamData.TakeOnBoard(data, (int)m_CtrlParam.m_SeatType);
			}
			else
			{
                if (m_CharaData != null)
                {
                    setTeamData.TakeDown(m_CharaData.card_id);
                }
			}

			// The status panel receives the team before and after the change so it can compare the
			// two.
			m_Status.SetData( m_CharaData, befTeamData, setTeamData );
		}
		
		//------------------------
		// 決定ボタン
		//------------------------
		if (m_ButtonDecide != null)
		{
			// Any tap enables decide, including a tap on the remove item.
			if (!m_ButtonDecide.isEnabled)
			{
				m_ButtonDecide.SetEnableAll(true);
			}
		}
	}

    //----------------------------------------------
    /**
	* @brief	ソートボタンクリック
	* @param	none
	* @retval	none
	*/
    //----------------------------------------------
    public void OnClickButtonSort()
    {
        // The sort controller is created from the "CmnSort" prefab the first time and reused after
        // that. Its parent object becomes the root for the translucent black background added on
        // each open.
        GameObject obj = null;

        if (m_CtrlSort == null)
        {
            FormationScene data = SceneBase.Instance as FormationScene;
            obj = data.CreateLinkPrefab("CmnSort");
            m_CtrlSort = obj.GetComponent<CmnSortController>();
        }
        else
        {
            obj = m_CtrlSort.gameObject;
        }


        GameObject root = obj.transform.parent.gameObject;

        // The current RuntimeData values preselect the matching checkbox and sort button in the
        // dialog.
        SortParam[] sort_params = GetSortParamCheckBox(RuntimeData.FormationCharaSortTypeRefine);
        SortParam[] sort_params_button = GetSortParamButton(RuntimeData.FormationCharaSortTypeChara);

        m_CtrlSort.SetData(sort_params, sort_params_button, OnClickButtonSortDecide);

        m_CtrlSort.BackGround = AppUtil.CreateBackGround(new Color(0.0f, 0.0f, 0.0f, 0.5f), root);

        m_CtrlSort.Open();
    }

    //----------------------------------------------
    /**
	* @brief	ソートボタンクリック先で決定した場合
	* @param	none
	* @retval	none
	*/
    //----------------------------------------------
    private void OnClickButtonSortDecide(int refine_type, int sort_type)
    {
        // The old values are saved before overwriting so the two kinds of change can be told
        // apart. A new filter rebuilds the list and turns decide off, because the selection is
        // lost. A new sort type only reorders the existing items. The label is always refreshed.
        int bef_refine_type = RuntimeData.FormationCharaSortTypeRefine;
        int bef_sort_type = RuntimeData.FormationCharaSortTypeChara;

        RuntimeData.FormationCharaSortTypeRefine = refine_type;
        RuntimeData.FormationCharaSortTypeChara = sort_type;

        if (bef_refine_type != refine_type)
        {
            CreateList();
            if (m_ButtonDecide != null) m_ButtonDecide.SetEnableAll(false);
        }
        else if(bef_sort_type != sort_type)
        {
            //並び替え
            if (m_Adapter != null)
            {
                m_Adapter.Sort<FormationCharaCompositionListItem.Data>(FormationCharaCompositionListItem.Compare);
            }
        }

        m_LabelSortButton.SafeText(GetSortTypeName(RuntimeData.FormationCharaSortTypeChara));
    }

    //---------------------------------------------------------------------------------------
    /**
	* @brief	決定ボタンを押した場合
	*/
    //---------------------------------------------------------------------------------------
	public void OnClickButtonDecide()
	{
		//------------------------
		// キャラを編成に入れ替え
		//------------------------
		//リストアイテムを全確認して選択されているキャラを取得
		int indexAdapter = 0;
		// If no item is selected, or the selected item is the remove entry, selectedCharaData
		// stays null. Null means the seat's occupant is removed.
		int	countAdapter = m_Adapter.ItemCount;
		CharaData selectedCharaData = null;

		for (indexAdapter = 0; indexAdapter < countAdapter; ++indexAdapter)
		{
			FormationCharaCompositionListItem.Data data = (FormationCharaCompositionListItem.Data)m_Adapter[indexAdapter];
			if (data.selected)
			{
				selectedCharaData = data.data;
				break;
			}
		}

		//------------------------
		// 選択ずみキャラデータ（nullの場合はリムーブ）
		//------------------------
            //選択されたカードIDキャラが搭乗している隊員席構造体を取得
            PlatoonData tempPlatoonData = m_CtrlParam.m_PlatoonTempData;
            TeamData curOnBoardTeamData = m_CtrlParam.m_TeamData;
            TeamData selOnBoardTeamData = null;
            TeamCharaData selTeamCharaData = null;

            // Finds the team and the seat in the temporary platoon that already hold the selected
            // card. Both stay null when the card is not in the platoon.
            if(selectedCharaData != null)
            {
                //この小隊のどのチームに乗船しているか
                foreach (TeamData teamData in tempPlatoonData.teamArray)
                {
                    if (teamData != null && teamData.charaArray != null)
                    {
                        foreach (TeamCharaData temporaryCharacter in teamData.charaArray)
                        {
                            if (temporaryCharacter != null && temporaryCharacter.data != null && temporaryCharacter.data.card_id == selectedCharaData.card_id)
                            {
                                selTeamCharaData = temporaryCharacter; //搭乗席を取得
                                selOnBoardTeamData = teamData;
                                break;
                            }
                        }

                        //乗船しているキャラクターを見つけられたのなら、for文を抜ける
                        if ((selTeamCharaData != null) && (selOnBoardTeamData != null))
                        {
                            break;
                        }
                    }
                }
            }
            
            
            // With an occupant, the seat whose seat_type equals the control seat type is replaced.
            // If the selected card already sits elsewhere in the platoon, the old occupant moves
            // into that spot, which makes it a swap. Example: team A's seat holds card 100 and the
            // selected card 200 sits in team B. Team B's slot gets card 100, then team A's seat
            // gets card 200.
            int seat_count = curOnBoardTeamData.charaArray.Length;
            for (int i = 0; i < seat_count; ++i)
            {
                //搭乗対象（現在入られている人も入っていない場合も）

                if (m_CharaData != null)
                {
                    if (curOnBoardTeamData.charaArray[i].data != null)
                    {
                        if (curOnBoardTeamData.charaArray[i].seat_type == (int)m_CtrlParam.m_SeatType)
                        {
                            //選択したキャラクターが乗船しているチームが存在するなら
                            if ((selOnBoardTeamData != null) && (selTeamCharaData != null))
                            {
                                //そのチームに現在乗船している隊員を操作
                                foreach (TeamCharaData curTeamChara in selOnBoardTeamData.charaArray)
                                {
                                    if (curTeamChara != null)
                                    {
                                        //現在乗船している隊員、且つ選択しているキャラクターと乗船位置が同じ場合
                                        if ((curTeamChara.IsEmpty == false) && (curTeamChara.seat_type == selTeamCharaData.seat_type))
                                        {
                                            //現在乗船している隊員と選択したのは同じ隊員の場合とみなし入れ替えを実施する
                                            curTeamChara.data = m_CharaData; //搭乗者リストの場所を書き換えている
                                            break;
                                        }
                                    }
                                }
                            }
                            curOnBoardTeamData.TakeOnBoard(i, selectedCharaData, (int)m_CtrlParam.m_SeatType);
                            break;
                        }
                    }
                }
                else //選択したキャラを乗船させる
                {
                    // With no occupant, the first empty seat is used. The selected card is first
                    // taken down from any team it already occupies, so the same card never sits
                    // twice.
                    if (curOnBoardTeamData.charaArray[i].IsEmpty)
                    {
                        //選択したキャラクターが乗船しているチームが存在するなら降ろす
                        if ((selOnBoardTeamData != null) && (selTeamCharaData != null))
                        {
                            selOnBoardTeamData.TakeDown(selTeamCharaData.data.card_id);
                        }
                        curOnBoardTeamData.TakeOnBoard(i, selectedCharaData, (int)m_CtrlParam.m_SeatType);
                        break;

                    }
                }
            }

            //------------------------
            // データ変更フラグをON
            //------------------------
            m_CtrlParam.m_EditTeamFlag = true;

            //----------------------------------
            // キャラクターボイス再生
            //----------------------------------
            if (selectedCharaData != null)
            {
                // A voice plays only when a character boarded. A removal plays nothing.
                FormationCharaVoiceList list = m_CtrlParam.m_CustumVoice.GetVoiceList(selectedCharaData.voice_resource);
                if (list != null)
                {
                    list.Play(m_CtrlParam.m_SeatType);
                }
            }

            //-----------------------
            //   1つ前のシーンに戻る
            //-----------------------
            FormationScene fScene = SceneBase.Instance as FormationScene;
            // Leaves as soon as the decision is applied. The edit flag set above lets other code
            // see that the temporary platoon changed.
            fScene.ChangeBackHistory(true);
	}

    //長押し処理
    private void OnLongPress(CharaData data)
    {
        // The pressed character is stored in the control parameters before the detail menu opens
        // with those parameters.
        m_CtrlParam.SetDetailChara(data);
        FormationScene fScene = SceneBase.Instance as FormationScene;
        fScene.OpenMenuAnimWait(3, m_CtrlParam);
    }

    //----------------------------------------------
    /**
	* @brief	戻るボタンを押した場合
	* @param	none
	* @retval	none
	*/
    //----------------------------------------------
    private void OnClickButtonBack()
    {
        //決定ボタンが押される状態なら
        if (m_ButtonDecide != null && m_ButtonDecide.isEnabled)
        {
            // The yes/no dialog is created once and reused. It is parented to the "Panel" child of
            // the front camera, or to nothing when there is no camera.
            if (m_Dialog == null)
            {
                Camera cam = SceneBase.Instance.FrontCamera();
                m_Dialog = AppDialog.CreateDialog(AppDialog.EDialogSize.eM, AppDialog.EDialogType.eYesNo, "DialogWindowYesNo", cam != null ? cam.transform.Find("Panel") : null);
            }

            string str_tit = TextData.GetText("Formation", 60310);
            string str_cont = TextData.GetText("Formation", 60311);

            m_Dialog.SetData(str_tit, str_cont, null);
            m_Dialog.ButtonFunction = OnClickDialogButtonBack;
            m_Dialog.Open();
        }
        else
        {
            // With no pending choice, meaning decide is missing or disabled, the window leaves
            // without asking.
            SceneBase.Instance.ChangeBackHistory(true);
        }
    }
    
    //-------------------------------------------------
    /*
     * 変更を破棄して戻るか問い合わせダイアログ
     */
    //-------------------------------------------------
    private void OnClickDialogButtonBack(int result)
    {   
        // Result 1 discards the choice and goes back. Result 0, or any other value, keeps the
        // window open.
        if (result == 1)
        {
            SceneBase.Instance.ChangeBackHistory(true);
        }
        else if (result == 0)
        {
            //無し
        }
    }

    //---------------------------------------------------------------------------------------
    /**
    * ソートのチェックボックスを取得
    */
    //---------------------------------------------------------------------------------------
    public SortParam[] GetSortParamCheckBox(int type) 
    {
        // The three option types, 0, 1 and 7, are the values that CreateList's refine switch
        // tests. A type with no match leaves every checkbox unselected.
        int count = 3;
        SortParam[] datas = new SortParam[count];
        datas[0] = new SortParam(0, TextData.GetText("Common", 23000));//全て
        datas[1] = new SortParam(1, TextData.GetText("Common", 23001));//キャラ被りなし
        datas[2] = new SortParam(7, TextData.GetText("Common", 23016));//表示条件（小隊未配置キャラクター）

        for (int i = 0; i < count; ++i)
        {
            if (datas[i].type == type)  
            {
                datas[i].select = true;
                break;
            }
        }

        return datas;
    }

    //---------------------------------------------------------------------------------------
    /**
    * ソート並び替えのボタンを取得
    */
    //---------------------------------------------------------------------------------------
    public SortParam[] GetSortParamButton(int type)
    {
        // Ten sort buttons are built in this order. At most one, the first whose type matches, is
        // marked as selected.
        int count = 10;
        SortParam[] datas = new SortParam[count];
        datas[0] = new SortParam((int)ESortTypeChara.eLevel,        TextData.GetText("Common", 23100));//レベル
        datas[1] = new SortParam((int)ESortTypeChara.eCost,         TextData.GetText("Common", 23101));//COST
        datas[2] = new SortParam((int)ESortTypeChara.eLeaderSkill,  TextData.GetText("Common", 23102));//リーダースキル
        datas[3] = new SortParam((int)ESortTypeChara.eTeamSkill,    TextData.GetText("Common", 23103));//チームスキル
        datas[4] = new SortParam((int)ESortTypeChara.eAttack,       TextData.GetText("Common", 23104));//攻撃力
        datas[5] = new SortParam((int)ESortTypeChara.eEvade,        TextData.GetText("Common", 23105));//回避力
        datas[6] = new SortParam((int)ESortTypeChara.eHit,          TextData.GetText("Common", 23106));//命中力
        datas[7] = new SortParam((int)ESortTypeChara.eDefense,      TextData.GetText("Common", 23107));//防御力
        datas[8] = new SortParam((int)ESortTypeChara.eLoadSpeed,    TextData.GetText("Common", 23109));//運搬力
        datas[9] = new SortParam((int)ESortTypeChara.eDate,         TextData.GetText("Common", 23108));//入手順

        for (int i = 0; i < count; ++i)
        {
            if (datas[i].type == type)
            {
                datas[i].select = true;
                break;
            }
        }

        return datas;
    }

    //---------------------------------------------------------------------------------------
    /**
    * ソートの種類名を取得する
    */
    //---------------------------------------------------------------------------------------
    public string GetSortTypeName(int type)
    {
        //種別に応じた名称を取得する
        string typeName = string.Empty;
        // Each sort type has its own label text, separate from the button texts above. A value
        // outside the listed types returns an empty string, which leaves the sort label blank.
        switch ((ESortTypeChara)type)
        {
        case ESortTypeChara.eDate:
            typeName = TextData.GetText("Common", 23300);//入手順
            break;
        case ESortTypeChara.eLevel:
            typeName = TextData.GetText("Common", 23301);//レベル
            break;
        case ESortTypeChara.eCost:
            typeName = TextData.GetText("Common", 23302);//コスト
            break;
        case ESortTypeChara.eLeaderSkill:
            typeName = TextData.GetText("Common", 23303);//リーダースキル
            break;
        case ESortTypeChara.eTeamSkill:
            typeName = TextData.GetText("Common", 23304);//チームスキル
            break;
        case ESortTypeChara.eAttack:
            typeName = TextData.GetText("Common", 23305);//攻撃力
            break;
        case ESortTypeChara.eEvade:
            typeName = TextData.GetText("Common", 23306);//回避力
            break;
        case ESortTypeChara.eHit:
            typeName = TextData.GetText("Common", 23307);//命中力
            break;
        case ESortTypeChara.eDefense:
            typeName = TextData.GetText("Common", 23308);//防御力
            break;
        case ESortTypeChara.eLoadSpeed:
            typeName = TextData.GetText("Common", 23309);//運搬力
            break;
        }

        return typeName;
    }
}
