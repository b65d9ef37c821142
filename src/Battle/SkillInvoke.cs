/*
 * Runs leader skills and team skills for both armies. Each skill shows a cut-in, writes buffs into
 * the target tanks' parameters, then plays buff and debuff popups with camera moves. Initialize
 * must run first; it stores both army lists and builds one lot list per army. Team skills follow a
 * check, invoke, advance cycle: isInvokeTeamSkill and InvokeTeamSkill read the same window of
 * pre-rolled lot entries, and only ChangeTeamSkillTarget moves that window forward.
 * ApplySkillEffect fills an EffectTargetList that InvokeSkillEffect then plays, and GetTargetList
 * returns its results in one reused buffer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DrariLia;
using Battle.BattleWork;

namespace Battle{
	// スキルの処理
	public class SkillInvoke : CMNBehaviour {

		//------------------------------------------
		// 定数
		//------------------------------------------
		// 演出ごとのSE同時再生数制限
		private const int SE_LIMIT_PER_EFFECT = 1;

		//------------------------------------------
		// フィールド
		//------------------------------------------
		//------------------------------------------
		// カットインプレハブ
		[DisplayName("左軍用")][SerializeField][DisallowNullOrEmpty][BeginGroup("隊長スキルカットインプレハブ")]private GameObject m_CutinLeaderSkillPrefabLeft;
		/// <summary>
		/// Used instead of the left prefab when the leader's group value is not 0; each leader
		/// skill creates and destroys its own copy.
		/// </summary>
		[DisplayName("右軍用")][SerializeField][DisallowNullOrEmpty][EndGroup] private GameObject m_CutinLeaderSkillPrefabRight;
		/// <summary>
		/// Instantiated on the first team skill and kept in m_CutinTeamSkill, which is hidden
		/// rather than destroyed after each cut-in.
		/// </summary>
		[DisplayName("チームスキルカットインプレハブ")][SerializeField][DisallowNullOrEmpty] private GameObject m_CutinTeamSkillPrefab;
		// カットイン制御
		private CutinTeamSkill m_CutinTeamSkill;	// チーム技カットインスクリプト

		// 左右両軍戦車リスト
		private List<BattlePanzer> m_LeftList;
		/// <summary>
		/// Held by reference; GetTargetList picks own-army or opposing-army targets from these two
		/// lists.
		/// </summary>
		private List<BattlePanzer> m_RightList;

		// 作業用リスト
		private List<BattlePanzer> m_WorkList;

		// チーム技抽選リスト
		private TeamSkillLotList m_LeftLotList;			// 味方用
		private TeamSkillLotList m_RightLotList;		// 敵用

		// バフ演出用
		private List<int> m_EffectSECount;		// 同時再生数カウント用

		//------------------------------------------
		// メソッド
		//------------------------------------------

		/// <summary>
		///  初期化
		///  左右両群リスト、チーム技発動抽選設定をフィールドに登録
		/// </summary>
		/// <param name="left">左軍戦車リスト</param>
		/// <param name="right">右軍戦車リスト</param>
		/// <param name="data">チーム技抽選設定</param>
		public void Initialize(List<BattlePanzer> left, List<BattlePanzer> right, BattleTeamSkillParamData data){
			m_LeftList = (List<BattlePanzer>)left;
			m_RightList = (List<BattlePanzer>)right;
			// Sized to the larger army because GetTargetList copies at most one whole army into
			// this buffer.
			m_WorkList = new List<BattlePanzer>( left.Count > right.Count ? left.Count : right.Count );

			m_LeftLotList = new TeamSkillLotList();
			m_LeftLotList.Initialize(m_LeftList,data);

			// A right side whose user id is 0 gets the enemy variant, which lists only crew that
			// own a team skill and adds no empty padding.
			m_RightLotList = (BattleData.GetUserId(Group.Right) == 0) ? new EnemyTeamSkillLotList() : new TeamSkillLotList();
			m_RightLotList.Initialize(m_RightList,data);

			// バフ演出関連
			m_EffectSECount = new List<int>();
		}

		// チーム技抽選リストの内部保持データ
		private class TeamSkillLotData{
			/// <summary>
			/// Stays null for padding entries, which both lot queries skip; panzer is only read
			/// after crew has been checked.
			/// </summary>
			public BattleCrewData crew;
			public BattlePanzer panzer;
			/// <summary>
			/// id sets the shuffle order and value is the roll compared with the skill's
			/// effect_rate; Reset rewrites both.
			/// </summary>
			public int id;
			public int value;
			public override string ToString(){
				string str = string.Empty;
				if(null != crew ){
					str += " crew=" + crew.name + " position=" + crew.position_name;
				}

				if(null != panzer ){
					str += " panzer=" + panzer.name;
				}

				str += " id=" + id +  " val=" + value;

				return str;
			}
		}

		// チーム技抽選リスト
		private class TeamSkillLotList{
			// 抽選前のリスト
			protected List<TeamSkillLotData> m_OriginalList;
			// 抽選用の作業用リスト
			protected List<TeamSkillLotData> m_WorkList;
			/// <summary>
			/// Start of the current window of m_LotCount entries in m_WorkList; only ProcessLot and
			/// Reset change it.
			/// </summary>
			protected int m_WorkListIndex;

			// １回の競り数
			protected int m_LotCount;

			public TeamSkillLotList(){}

			/// <summary>
			/// 初期化
			/// 抽選前データ（最小パネル数による空データの挿入を含む）の作成と、抽選用リストの初期化を行う
			/// </summary>
			/// <param name="list">戦車データリスト</param>
			/// <param name="data">チーム技抽選設定</param>
			public virtual void Initialize(List<BattlePanzer> list, BattleTeamSkillParamData data){
				// 抽選前リストは乗員データ*戦車データ数(+空データ)で作成する
				m_OriginalList = new List<TeamSkillLotData>( list.Count * data.lot_slot_num );
				m_LotCount = data.lot_count;

				// Each tank adds one entry per crew member, then padding up to lot_slot_num; a
				// tank with more crew than lot_slot_num gets no padding and simply has more
				// entries.
				foreach( BattlePanzer panzer in list ){
					BattleCrewData[] c = panzer.data.crew_data;
					int crewNum = c.Length;
					for(int i=0; i < crewNum; i++){
						TeamSkillLotData dat = new TeamSkillLotData();
						dat.crew = c[i];
						dat.panzer = panzer;
						m_OriginalList.Add( dat );
					}

					// 戦車に乗る乗員数が1スロットあたりのレーン数より少ない場合、空データで埋める
					// 空スロット部分では演出会で機能しなくなる
					for(int i=crewNum; i < data.lot_slot_num; i++){
						m_OriginalList.Add( new TeamSkillLotData() );
					}
				}

				// 戦車の数がパネル数より少ない場合、空データで埋める
				// 空スロット部分では演出会で機能しなくなる
				for(int i=list.Count; i < data.panzer_num_min; i++){
					// Whole empty tanks are added until panzer_num_min is reached, for example 2
					// tanks with 3 crew, lot_slot_num 4 and panzer_num_min 3 give 2*(3+1) + 1*4 =
					// 12 entries.
					for(int j=0; j < data.lot_slot_num; j++ ){
						m_OriginalList.Add( new TeamSkillLotData() );
					}
				}

				// Reset shuffles and rolls the entries, so the list can be queried right after
				// Initialize.
				Reset();
			}

			/// <summary>
			/// 次の競りでチーム技が発動するかどうか
			/// </summary>
			/// <returns>true:発動する</returns>
			public bool IsNextSkillInvoke(){
				// Reads the window without moving it, so the answer matches GetNextSkillInvokeData
				// until ProcessLot runs or a tank in the window dies.
				int startIndex = m_WorkListIndex;
				int listCount = m_WorkList.Count;
				// 抽選数と、余りを考慮して結果個数を算出
				int endIndex = startIndex + m_LotCount;
				// The last window can be short: with 10 entries and m_LotCount 3, windows start at
				// 0, 3, 6 and 9, and the one at 9 holds a single entry.
				if( endIndex > listCount ){
					endIndex = listCount;
				}

				for(int i=startIndex; i < endIndex; i++ ){
					TeamSkillLotData dat = m_WorkList[i];
					// 結果は競りの順番で決めているため、先の結果も同じ順番で参照可能
					if(null != dat.crew && !dat.panzer.isDead ){
						LantaTec.SkillData skill = dat.crew.team_skill;
						// An entry fires when its roll is below effect_rate, so a higher
						// effect_rate lets more of the rolls set in Reset pass.
						if( null != skill && null != skill.param && dat.value < skill.effect_rate ){
							return true;
						}
					}
				}
				return false;
			}

			/// <summary>
			/// 次の競りで発動するチーム技
			/// </summary>
			/// <returns></returns>
			public List<TeamSkillLotData>  GetNextSkillInvokeData(){
				// 競りごとに発動するチーム技は１つもない場合がある
				// その場合は処理しない
				List<TeamSkillLotData> effectTargetList = null;

				// Same window and test as IsNextSkillInvoke, but it collects every firing entry;
				// returns null rather than an empty list when none fire.
				int startIndex = m_WorkListIndex;
				int listCount = m_WorkList.Count;
				// 抽選数と、余りを考慮して結果個数を算出
				int endIndex = startIndex + m_LotCount;
				if( endIndex > listCount ){
					endIndex = listCount;
				}

				for(int i=startIndex; i < endIndex; i++ ){
					TeamSkillLotData dat = m_WorkList[i];
					// チーム技乗員が乗っていなければ実行しない
					if(null != dat.crew && !dat.panzer.isDead  ){
						LantaTec.SkillData skill = dat.crew.team_skill;
						// チーム技データが無い場合も実行しない
						if( null != skill && null != skill.param && dat.value < skill.effect_rate ){
							if(null == effectTargetList ){
								effectTargetList = new List<TeamSkillLotData>();
							}
							effectTargetList.Add(dat);
						}
					}
				}
				return effectTargetList;
			}

			/// <summary>
			/// 次の競りに進める
			/// 競りリストの末尾に到達したら、初めから選びなおし
			/// </summary>
			public void ProcessLot(){
				// Example: with 10 entries and m_LotCount 3, index 6 moves to 9, while index 9
				// gives 12, past the end, so the list is reshuffled and rerolled from 0.
				int nextIndex = m_WorkListIndex + m_LotCount;
				if( nextIndex >= m_WorkList.Count ){
					// 競りを行い、末尾に到着した場合、初めから抽選しなおし
					Reset();
				}else{
					m_WorkListIndex = nextIndex;
				}
			}

			// 競り初期化
			protected void Reset(){
				// 抽選前リストから、作業用リストをコピー
				// 抽選前リストの並び変えによる影響を防ぐためコピー
				m_WorkList = new List<TeamSkillLotData>(m_OriginalList);
				// The new list holds the same entry objects as m_OriginalList, so only the order
				// is separate; id and value are written onto the shared entries.
				m_WorkListIndex = 0;

				// 各リストに競り用の値をセット
				int length = m_WorkList.Count;
				for(int i=0; i < length; i++ ){
					// Fresh ids and rolls each round make both the order and the firing results
					// differ after every reset.
					m_WorkList[i].id = BattleUtil.RandomRange(1,99999999);
					m_WorkList[i].value = BattleUtil.RandomRange(0, 9999);
				}

				// idで並べ替え
				m_WorkList.Sort((TeamSkillLotData a, TeamSkillLotData b)=>{
					// Ascending random id yields a shuffled order of the entries.
					return a.id - b.id;
				});
			}
		}

		// チーム技抽選リスト（敵軍用）
		private class EnemyTeamSkillLotList : TeamSkillLotList{
			public EnemyTeamSkillLotList() : base(){}

			//　敵軍用のため、チーム技演出が空データスロットを含まなくなるよう実装
			public override void Initialize(List<BattlePanzer> list, BattleTeamSkillParamData data){
				// 抽選前リストは戦車データ数を初期容量として作成する
				m_OriginalList = new List<TeamSkillLotData>( list.Count );
				// lot_slot_num and panzer_num_min are not used here, so the entry count equals the
				// number of crew that have a team skill with param.
				m_LotCount = data.lot_count;

				foreach( BattlePanzer panzer in list ){
					BattleCrewData[] c = panzer.data.crew_data;
					int crewNum = c.Length;
					for(int i=0; i < crewNum; i++){
						// 通常の初期化と違い、敵の場合は抽選の空スロットを作らない為,
						// スキルを持つ乗員の場合のみ登録処理を行う
						LantaTec.SkillData skill =c[i].team_skill;
						if( null != skill && null != skill.param ){
							TeamSkillLotData dat = new TeamSkillLotData();
							dat.crew = c[i];
							dat.panzer = panzer;
							m_OriginalList.Add( dat );
						}
					}
				}
				Reset();
			}
		}

		/// <summary>
		/// 隊長スキル発動
		/// </summary>
		/// <param name="list">隊長スキルを発動する戦車リスト（左か右）</param>
		/// <param name="mapControl">マップカメラの制御スクリプト</param>
		/// <returns></returns>
		public IEnumerator InvokeLeaderSkill(List<BattlePanzer> list ,MEMapControl mapControl){
			// Only the first tank flagged as leader is used; each check below ends the coroutine
			// before any camera move, voice or cut-in.
			BattlePanzer leader = list.Find((BattlePanzer x) =>{ return x.isLeader; });
			if(null == leader ){
				// 隊長が不在の場合は何もしない
				yield break;
			}

			// 撃破された隊長は演出を行わない
			if( leader.isDead){
				yield break;
			}

			// 隊長の乗員データを取得
			BattleCrewData leaderChara = leader.leaderChara ;
			if( null == leaderChara ){
				yield break;
			}

			// 隊長スキルを持たない場合も何もしない
			if( null == leaderChara.leader_skill ){
				yield break;
			}

			// 隊長スキルの効果がなければ演出しない
			if( null == leaderChara.leader_skill.param ){
				yield break;
			}

			// 演出の為、タンクの所に寄る動きをさせる
			mapControl.SetMoving( leader.transform.localPosition,8.0f,null,true,true );

			// ボイスを流す
			leader.PlayVoice(10305, BattleCharaVoiceList.EVoicePriority.eEffect, new LantaTec.ESeatType[]{LantaTec.ESeatType.eCaptain});

			// 隊長スキルカットインの生成
			GameObject cutinPrefab = (0 == (int)leader.group) ? m_CutinLeaderSkillPrefabLeft : m_CutinLeaderSkillPrefabRight;
			// The cut-in goes under the UI panel with the prefab's local position and scale, and
			// stays hidden until its texture is ready.
			GameObject go = CMNUtil.InstantiatePrefub( cutinPrefab , cutinPrefab.name);
			go.transform.parent = SceneBase.Instance.UIPanel().transform;
			go.transform.localPosition = cutinPrefab.transform.localPosition;
			go.transform.localScale = cutinPrefab.transform.localScale;
			go.SetActive(false);

			// 生成したカットインの情報を設定し、表示用のテクスチャ作成が完了するまで待つ
			CutinLeaderSkill cutinScript = go.GetComponent<CutinLeaderSkill>();
			// Without a CutinLeaderSkill component the texture wait is skipped, but the animation
			// still plays.
			if(null != cutinScript ){
				cutinScript.SetData(leader);

				// 画像データが揃うまで待つ
				yield return StartCoroutine( SceneBase.Instance.WaitChangeTexture() );
			}

			// SE再生
			SEPlayer.PlayOneShot("team_skill",1.0f,1.0f);

			// カットインアニメーションの再生
			go.SetActive(true);
			UnityEngine.Animation anim = go.GetComponent<UnityEngine.Animation>();
			anim.Play();
			// アニメーション速度を設定
			anim[anim.clip.name].speed = BattleData.animationSpeed;
			// Polls once per frame until the animation ends; its speed follows
			// BattleData.animationSpeed.
			while( anim.isPlaying ){
				yield return 0;
			}

			// カットインの破棄
			GameObject.Destroy( go );

			// Filled by ApplySkillEffect with every tank the leader skill touched, then played as
			// a buff phase and a debuff phase.
			EffectTargetList targetList = new EffectTargetList();

			// ステータスに各種効果を反映
			ApplySkillEffect(leader, leaderChara.leader_skill, ref targetList);

			// 演出
			if(!BattleData.skipEffect){
				// When skipEffect is set, stats still change but no popups or camera focus play.
				yield return StartCoroutine( InvokeSkillEffect(targetList, mapControl) );
			}
		}

		/// <summary>
		/// チーム技発動抽選
		/// </summary>
		/// <param name="group">チーム技を判定する軍</param>
		/// <returns>true:チーム技発動</returns>
		public bool isInvokeTeamSkill( Group group ){
			// Group value 0 picks the left list and any other value the right. The lot is not
			// advanced, so repeated calls give the same answer.
			TeamSkillLotList lotList = (0 == (int)group) ? m_LeftLotList : m_RightLotList;
			return lotList.IsNextSkillInvoke();
		}

		/// <summary>
		/// 次の競りでチーム技が発動する場合のみ、チーム技発動を行う
		/// </summary>
		/// <param name="group">チーム技を発動する軍</param>
		/// <param name="list">チーム技を発動する戦車リスト</param>
		/// <param name="mapControl">マップカメラの制御スクリプト</param>
		public IEnumerator InvokeTeamSkill( Group group, List<BattlePanzer> list ,MEMapControl mapControl){
			TeamSkillLotList lotList = (0 == (int)group) ? m_LeftLotList : m_RightLotList;
			// Null means no entry in the current window fired, and nothing is shown.
			List<TeamSkillLotData> invokeList = lotList.GetNextSkillInvokeData();
			if(null == invokeList ){
				yield break;
			}

			// 自分の戦車、自陣戦車のバフが敵陣用のチーム技カットイン演出で消えないようにしている
			// 敵軍フレンドIDは0
			uint groupUserId = BattleData.GetUserId(group);
			// Leaders go first, then tanks whose userID matches this group's user come before
			// other users' tanks, and the group user's own tanks follow order_no. The camera moves
			// to the first entry after sorting.
			invokeList.Sort( (TeamSkillLotData a,TeamSkillLotData b)=>{
				if( a.panzer.isLeader && b.panzer.isLeader ){ return 0; }		// 両方隊長なら並べ替え省略
				if( a.panzer.isLeader ){ return -1;}							// 隊長であれば一番上に来る
				if( b.panzer.isLeader ){ return 1;}								// 隊長であれば一番上に来る

				if( a.panzer.userID == b.panzer.userID ){							// フレンドIDが同じなら、所軍と軍ごとに末尾になるよう調整
					if( a.panzer.userID != groupUserId ){return 0;}					// ともに相手チーム技なら順序は変更しない
				}else{
					if( a.panzer.userID != groupUserId ){return 1;}					// 下に移動
					if( b.panzer.userID != groupUserId ){return -1;}				// aが自軍、bが他軍の場合は上に移動
				}

				return a.panzer.data.order_no - b.panzer.data.order_no;				// その他は搭乗位置順
			});

			// 演出の為、タンクの所に寄る動きをさせる
			bool finished = false;
			// Start time for the 3 second cap on waiting for the camera; the OnFinished callback
			// sets finished when the move ends.
			float start = Time.time;
			// Camera speed is 16 at double speed, 4 at slow speed and 8 otherwise.
			mapControl.SetMoving( invokeList[0].panzer.transform.localPosition, BattleData.doubleSpeed ? 16.0f : BattleData.slowSpeed ? 4.0f : 8.0f ,new SpringPosition.OnFinished(()=>{finished=true;}),true,true );

			// カットインの生成
			if(null == m_CutinTeamSkill ){
				GameObject go = CMNUtil.InstantiatePrefub(m_CutinTeamSkillPrefab,m_CutinTeamSkillPrefab.name );
				go.transform.parent = SceneBase.Instance.UIPanel().transform;
				go.transform.localPosition = m_CutinTeamSkillPrefab.transform.localPosition;
				go.transform.localScale = m_CutinTeamSkillPrefab.transform.localScale;
				go.SetActive(false);
				m_CutinTeamSkill = go.GetComponent<CutinTeamSkill>();
				if( null == m_CutinTeamSkill ){
					CMNDebug.LogWarning("failed get \"CutinTeamSkill\" component!!");
				}
			}

			if(null != m_CutinTeamSkill){
				// Crew order in the cut-in follows the sorted invokeList.
				int charaNum = invokeList.Count;
				// 発動チーム技の乗員データを作成
				BattleCrewData[] charaList = new BattleCrewData[ charaNum ];
				for(int i=0; i <charaNum; i++ ){
					charaList[i] = invokeList[i].crew;
				}
				// カットイン表示データ、アニメーション設定
				m_CutinTeamSkill.SetData(charaList);

				// 画像設定が完了するまで待つ
				yield return StartCoroutine( SceneBase.Instance.WaitChangeTexture() );

				// フォーカスが定まるまで少し間を持たせる
				while( !finished && (Time.time - start < 3.0f) ){	// 3秒たっても終わらなかったら強制的にアニメーションに進む
					// Waits each frame until the camera callback fires or 3 seconds pass since the
					// move began, whichever comes first.
					yield return 0;
				}

				// フォーカスが定まってからSE再生
				SEPlayer.PlayOneShot("team_skill",1.0f,1.0f);

				// ボイスを流す、声を出す乗員を抽出
				StartCoroutine( PlayTeamSkillVoice(new List<TeamSkillLotData>( invokeList)));

				// カットインアニメーションの再生
				m_CutinTeamSkill.gameObject.SetActive(true);
				// Voices were started without waiting, from a copy of invokeList, so they play
				// alongside this animation.
				UnityEngine.Animation anim = m_CutinTeamSkill.GetComponent<UnityEngine.Animation>();
				anim.Play();
				// アニメーション速度を設定
				anim[anim.clip.name].speed = BattleData.animationSpeed;
				while( anim.isPlaying ){
					yield return 0;
				}

				// カットインの破棄
				m_CutinTeamSkill.gameObject.SetActive(false);
			}

			// Every firing entry's skill is applied, even when no cut-in component was found.
			EffectTargetList targetList = new EffectTargetList();

			// ステータスに各種効果を反映
			foreach( TeamSkillLotData lot in invokeList){
				ApplySkillEffect(lot.panzer, lot.crew.team_skill, ref targetList);
			}

			// 演出
			if(!BattleData.skipEffect){
				yield return StartCoroutine( InvokeSkillEffect(targetList, mapControl) );
			}
		}

		/// <summary>
		/// チーム技発動判定の対象を変更
		/// </summary>
		/// <param name="group">チーム技を発動する軍</param>
		public void ChangeTeamSkillTarget( Group group ){
			TeamSkillLotList lotList = (0 == (int)group) ? m_LeftLotList : m_RightLotList;
			// Called after a team skill turn to move to the next window, or to reshuffle once the
			// end is reached.
			lotList.ProcessLot();
		}

		// バフ演出対象データ
		private class EffectTargetData{
			// スキルデータ
			public LantaTec.SkillParamData param{get;private set;}

			// popup_nameがないスキルは無効データとして扱う
			public string name{
				get{
					// The popup text is empty when param is null.
					return ( null != param ) ? param.popup_name : string.Empty;
				}
			}

			public bool isBuff{
				get{ return IsBuff( param ); }
			}

			public bool isDebuff{
				get{ return IsDebuff( param ); }
			}

			public EffectTargetData(LantaTec.SkillParamData _param){
				param = _param;
			}

			// バフスキル判定
			private bool IsBuff(LantaTec.SkillParamData param){
				// The buff and debuff type sets do not overlap, so a param goes to at most one
				// list; a type in neither set still changes stats in ApplySkillEffect but gets no
				// popup.
				switch(param.param_type){
				case 1:
				case 3:
				case 5:
				case 7:
				case 9:
				case 11:
				case 13:
				case 14:
				case 15:
					return true;
				}
				return false;
			}

			// デバフスキル判定
			private bool IsDebuff(LantaTec.SkillParamData param){
				switch(param.param_type){
				case 2:
				case 4:
				case 6:
				case 8:
				case 10:
				case 12:
					return true;
				}
				return false;
			}
		}

		// バフ演出対象リスト
		private class EffectTargetList{
			// 上昇スキル用リスト
			public Dictionary<BattlePanzer, List<EffectTargetData> > buffTarget;
			// 下降スキル用リスト
			public Dictionary<BattlePanzer, List<EffectTargetData> > debuffTarget;

			public EffectTargetList(){
				buffTarget = new Dictionary<BattlePanzer, List<EffectTargetData> >();
				debuffTarget = new Dictionary<BattlePanzer, List<EffectTargetData> >();
			}

			public void Clear(){
				buffTarget.Clear();
				debuffTarget.Clear();
			}

			/// <summary>
			/// バフ対象リストに追加
			/// 　リストに無いターゲットであれば、リストにキーを作って演出対象リストを作成後追加する
			/// 　リストがあるターゲットであれば、そのキーの末尾に登録
			/// </summary>
			/// <param name="target">対象の戦車</param>
			/// <param name="param">適用するスキル</param>
			public void AddTarget(BattlePanzer target, LantaTec.SkillParamData param ){
				// Each call appends one entry, so a tank hit by several params gets several
				// popups, in the order the params were applied.
				EffectTargetData data = new EffectTargetData( param );
				if(data.isBuff){
					if(buffTarget.ContainsKey(target) ){
						buffTarget[target].Add(data);
					}else{
						List<EffectTargetData> list = new List<EffectTargetData>();
						list.Add(data);
						buffTarget[target] = list;
					}
				}

				if(data.isDebuff){
					if(debuffTarget.ContainsKey(target) ){
						debuffTarget[target].Add(data);
					}else{
						List<EffectTargetData> list = new List<EffectTargetData>();
						list.Add(data);
						debuffTarget[target] = list;
					}
				}
			}
		}

		// バフに必要な時間を少なくとも確保した上で、演出に効果を受けた戦車を表示し変化を表示する
		private IEnumerator InvokeSkillEffect(EffectTargetList list, MEMapControl mapControl){
			//NOTE: 演出の間バフ・デバフ連続演出を遅延されていると無駄に待たされているようにも考えられるため
			//      ひとまとめに処理するようにする
			float waitMax = BattleData.doubleSpeed ? 1.0f : BattleData.slowSpeed ? 2.0f : 1.5f;		// バフ演出を待つ時間
			// Holds the started coroutines so each phase can wait for all tanks' popup sequences
			// together.
			List<Coroutine> yieldList = new List<Coroutine>();
			float interval = BattleData.doubleSpeed ? 0.25f : BattleData.slowSpeed ? 0.75f : 0.5f;


			// バフ演出
			Dictionary<BattlePanzer, List<EffectTargetData> > targetList = list.buffTarget;
			// Only the first tank in each phase gets the camera; the others start their popups
			// without a move.
			BattlePanzer focusPanzer = null;
			bool focusFinished = false;
			float startTime = Time.time;
			// Counters are reset per phase, so across all tanks in a phase each popup position
			// plays its sound at most once.
			m_EffectSECount.Clear();
			foreach( BattlePanzer target in targetList.Keys ){
				if( null == focusPanzer ){
					focusPanzer = target;
					mapControl.SetMoving( focusPanzer.transform.localPosition ,BattleData.doubleSpeed ? 16.0f : BattleData.slowSpeed ? 4.0f : 8.0f , new SpringPosition.OnFinished(()=>{focusFinished=true;}),true,true);
					// Waits for the camera callback, but at most waitMax seconds: 1, 2 or 1.5 for
					// double, slow and normal speed.
					while( !focusFinished && (Time.time - startTime < waitMax) ){
						yield return 0;
					}
				}
				// Started without waiting, so all tanks in the phase show popups in parallel.
				yieldList.Add( StartCoroutine(InvokeSkillEffectCore("ef_c_bafu_01",target, targetList[target] )));
			}
			// Waits for each started sequence in turn, so the phase ends when the longest one is
			// done.
			foreach(Coroutine cor in yieldList){
				yield return cor;
			}
			yieldList.Clear();

			// interval is always positive here, so each phase is followed by a pause of 0.25, 0.75
			// or 0.5 seconds.
			if(0 < interval ){
				yield return new WaitForSeconds(interval);
			}

			// デバフ演出
			targetList = list.debuffTarget;
			focusPanzer = null;
			focusFinished = false;
			startTime = Time.time;
			m_EffectSECount.Clear();
			foreach( BattlePanzer target in targetList.Keys ){
				if( null == focusPanzer ){
					focusPanzer = target;
					mapControl.SetMoving( focusPanzer.transform.localPosition, BattleData.doubleSpeed ? 16.0f : BattleData.slowSpeed ? 4.0f : 8.0f,new SpringPosition.OnFinished(()=>{focusFinished=true;}),true,true);
					while( !focusFinished && (Time.time - startTime < waitMax) ){
						yield return 0;
					}
				}
				yieldList.Add( StartCoroutine(InvokeSkillEffectCore("ef_c_dbafu_01",target, targetList[target] )));
			}
			foreach(Coroutine cor in yieldList){
				yield return cor;
			}
			yieldList.Clear();

			if(0 < interval ){
				yield return new WaitForSeconds(interval);
			}
		}

		// バフ演出内で再生されるコルーチン
		private IEnumerator InvokeSkillEffectCore(string effName, BattlePanzer target, List<EffectTargetData> data){
			float popup_interval = BattleData.doubleSpeed ? 0.15f : BattleData.slowSpeed ? 0.45f : 0.3f;				// バフごとに演出を止めるインターバル

			CMNBehaviour<BattleManager>.Instance.PlayEffect(effName, target, 0.0f);

			//  同時再生数制限ためのリストを拡張
			if( m_EffectSECount.Count < data.Count ){
				for(int i = m_EffectSECount.Count; i < data.Count; i++ ){
					m_EffectSECount.Add( 0 );
				}
			}

			int idx= 0;
			// バフ演出と同時にポップアップ演出
			foreach( EffectTargetData dt in data ){
				if(dt.isBuff){
					CMNBehaviour<BattleManager>.Instance.SpawnPopupBuff(target, dt.name);
					// Example: two tanks with two buffs each in one phase; positions 0 and 1 each
					// sound once, for the first tank to reach them, and the other tank's popups
					// are silent.
					if( m_EffectSECount[idx] < SE_LIMIT_PER_EFFECT ){
						m_EffectSECount[idx]++;
						SEPlayer.PlayOneShot("parameter_up",1.0f,1.0f);
					}
				}
				if(dt.isDebuff){
					CMNBehaviour<BattleManager>.Instance.SpawnPopupDebuff(target, dt.name);
					if( m_EffectSECount[idx] < SE_LIMIT_PER_EFFECT ){
						m_EffectSECount[idx]++;
						SEPlayer.PlayOneShot("parameter_down",1.0f,1.0f);
					}
				}
				idx++;
				// The next popup for this tank waits 0.15, 0.45 or 0.3 seconds, depending on
				// speed.
				yield return new WaitForSeconds(popup_interval);
			}
		}

		// チーム技カットイン中に戦車にいる乗員のボイス再生
		private IEnumerator PlayTeamSkillVoice( List<TeamSkillLotData> targetList ){
			if( null == targetList ){
				yield break;
			}

			float voice_interval = BattleData.doubleSpeed ? 0.1f : 0.15f;
			int loop = targetList.Count;
			for(int i = 0; i < loop; i++ ){
				TeamSkillLotData data = targetList[i];
				// Crew whose position_no is not an ESeatType value are skipped without a wait, so
				// only voiced crew space out the sequence.
				if( Enum.IsDefined( typeof( LantaTec.ESeatType ) , data.crew.position_no ) ){
					int voice_type = Seat2TeamSkillVoice( (LantaTec.ESeatType) data.crew.position_no );
					data.panzer.PlayVoice(voice_type, BattleCharaVoiceList.EVoicePriority.eEffect,new LantaTec.ESeatType[]{(LantaTec.ESeatType)data.crew.position_no} );
					yield return new WaitForSeconds(voice_interval);
				}
			}
		}

		// 搭乗位置に応じたボイスタイプ取得
		private int Seat2TeamSkillVoice( LantaTec.ESeatType _type){
			// Gunner and other seats share one voice, and any seat not listed falls back to the
			// captain's value.
			switch( _type ){
			case LantaTec.ESeatType.eCaptain:	// 車長
				return 10330;
			case LantaTec.ESeatType.eOperator:		// 通信手
				return 10331;
			case LantaTec.ESeatType.eGunner:		// 砲手
			case LantaTec.ESeatType.eOther:
				return 10332;
			case LantaTec.ESeatType.eCharger:		// 装填手
				return 10333;
			case LantaTec.ESeatType.eDriver:		// 操縦手
				return 10334;
			}
			return 10330;
		}

		// スキルによるステータスの書き換え
		private void ApplySkillEffect(BattlePanzer actor, LantaTec.SkillData data ,ref EffectTargetList list ){
			// A skill without a param list changes nothing and adds no popup targets.
			if(null == data.param ){
				return;
			}

			foreach( LantaTec.SkillParamData param in data.param ){
				// The result is the shared m_WorkList buffer, so it is read in full here before
				// the next param calls GetTargetList again.
				List<BattlePanzer> targetList = GetTargetList( actor, param );

				if(0 < targetList.Count ){
					// One buff object per param is shared by all its targets; it starts at the
					// current turn and lasts the skill's effect_turn.
					EffectiveBuffData buf = new EffectiveBuffData( data.skill_id, actor ,param );
					buf.start_turn = BattleData.currentTurn;
					buf.effect_turn = data.effect_turn;

					// 対象毎にバフ値を加算
					foreach( BattlePanzer panzer in targetList ){
						panzer.parameter.AddBuff( buf );
						list.AddTarget( panzer,param );
					}
				}
			}
		}

		// 対象戦車
		private List<BattlePanzer> GetTargetList( BattlePanzer actor, LantaTec.SkillParamData param){
			// Clearing the shared buffer drops the previous result, which is why callers must
			// finish reading it first.
			m_WorkList.Clear();

			// 起動戦車の所属リストと敵リスト
			List<BattlePanzer> friends = null;
			// target_type 1 picks the actor's own army and 2 the other one, with group value 0
			// meaning left.
			switch(param.target_type){
			case 1:		// 自軍
				friends = ( 0 == (int)actor.group ) ? m_LeftList : m_RightList;
				break;
			case 2:		// 相手軍
				friends = ( 0 == (int)actor.group ) ? m_RightList : m_LeftList;
				break;
			}

			// 対象戦車
			switch(param.range_type ){
			// Adds the actor only when it is in the chosen army list.
			case 1:		// 単体
				BattlePanzer self = friends.Find( (BattlePanzer x) =>{
					return (x == actor);
				});
				if(null != self){
					m_WorkList.Add(self);
				}
				break;
			// Every tank of the chosen army, dead ones included.
			case 2:			// 全体
				m_WorkList.AddRange( friends );
				break;
			case 3:		// 隊長
				// Only the first leader found is targeted.
				BattlePanzer leader = friends.Find( (BattlePanzer x) =>{
					return x.isLeader;
				});
				if(null != leader){
					m_WorkList.Add(leader);
				}
				break;
			case 4:		// フラッグ車
				// Only the first flag tank found is targeted.
				BattlePanzer carrier = friends.Find( (BattlePanzer x) =>{
					return x.isFlag;
				});
				if(null != carrier){
					m_WorkList.Add(carrier);
				}
				break;
			}

			return m_WorkList;
		}
	}
}
