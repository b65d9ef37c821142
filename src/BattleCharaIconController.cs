/*
 * Keeps one floating icon per battle unit on the UI layer, each pinned to the edge of an allowed
 * area and pointing toward its unit. Initialize builds the icons, and LateUpdate then runs a fixed
 * pass each frame. First it reprojects each live icon from the background camera into UI space.
 * Next it sorts the icons and pushes overlapping ones apart. Last it clamps each icon to the
 * allowed area and eases it toward its target. Icons whose nearest edge point falls in the no-hit
 * area sit on their unit and skip collision.
 */
using UnityEngine;

using DrariLia;
using Battle;
using System.Collections.Generic;

public class BattleCharaIconController : WindowBase, IWindowController
{
	[DisplayName("キャラアイコンプレハブ"), DisallowNullOrEmpty]
	public GameObject charaIconPrefab;

	private List<BattleCharaIcon> m_IconList;
	private Camera m_UICamera;
	private Camera m_BGCamera;

	[SerializeField, DisplayName("アイコン可動範囲"), DisallowNullOrEmpty]
	private BoxCollider m_IconCollider;
	[SerializeField, DisplayName("当たり判定を取らない範囲"), DisallowNullOrEmpty]
	private BoxCollider m_NoHitAreaCollider;

	public override void Start()
	{
		base.Start();

		SceneBase scene = SceneBase.Instance;
		m_UICamera = scene.UICamera().GetComponent<Camera>();
		m_BGCamera = scene.BGCamera().GetComponent<Camera>();
		// Both colliders are only read as bounds; they stay off except while LateUpdate reprojects
		// icons.
		m_IconCollider.enabled = false;
		m_NoHitAreaCollider.enabled = false;
	}

	public void Enable()
	{
		gameObject.SetActive(true);
	}

	public void Disable()
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// A null list leaves m_IconList null, and LateUpdate then does nothing.
	/// </summary>
	public void Initialize(List<BattlePanzer> panzerList)
	{
		if(panzerList == null){
			return;
		}

		m_IconList = new List<BattleCharaIcon>(panzerList.Count);
		foreach(BattlePanzer panzer in panzerList){
			GameObject newObj = CMNUtil.InstantiatePrefub(charaIconPrefab, panzer.name + "_Icon", transform);
			newObj.transform.localPosition = charaIconPrefab.transform.localPosition;
			newObj.transform.localScale = charaIconPrefab.transform.localScale;
			BattleCharaIcon icon = newObj.GetComponent<BattleCharaIcon>();
			icon.SetParentPanzer(panzer);
			m_IconList.Add(icon);
			
			// Places the new icon at once, so it does not ease in from the prefab position.
			UpdateIconTransform(icon);
		}
	}

	void LateUpdate()
	{
		if(m_IconList != null){
			//アイコンの位置更新
			m_IconCollider.enabled = true;
			m_NoHitAreaCollider.enabled = true;
			// Icons are never removed from the list; dead ones are deactivated and then skipped by
			// the activeSelf check.
			int count = m_IconList.Count;
			for(int i=0; i<count; ++i){
				if(!m_IconList[i].gameObject.activeSelf){
					continue;
				}

				if(m_IconList[i].parentPanzer.isDead){
					//死んでいたら非アクティブ
					m_IconList[i].gameObject.SetActive(false);
					m_IconList[i].colliderEnabled = false;
				} else {
					UpdateIconTransform(m_IconList[i]);
				}
			}
			m_IconCollider.enabled = false;
			m_NoHitAreaCollider.enabled = false;

			//画面外から近い順にソート
			m_IconList.Sort(
				delegate(BattleCharaIcon a, BattleCharaIcon b) {
					// int 型で返すこと
					return (int)(b.sqrMagnitude - a.sqrMagnitude);
				}
				);

			//当たり判定
			for(int i=0; i<count; ++i){
				// Each unordered pair is tested once (j starts at i+1). Both icons are adjusted,
				// each taking half of the overlap.
				if(m_IconList[i].colliderEnabled){
					BattleCharaIcon icon1 = m_IconList[i];
					for(int j=i+1; j<count; ++j){
						if(m_IconList[j].colliderEnabled){
							BattleCharaIcon icon2 = m_IconList[j];
							if(HitTestIcon(icon1, icon2)){
								// ターゲット位置が同じだと次のフレームも引き続き同じ位置にいるのでずっと重なってしまうため
								AdjustVelocity(icon1, icon2);
								AdjustVelocity(icon2, icon1);
							}
						}
					}
				}
			}

			//クランプ
			float LEFT   = m_IconCollider.center.x - m_IconCollider.size.x/2;
			float RIGHT  = m_IconCollider.center.x + m_IconCollider.size.x/2;
			float TOP    = m_IconCollider.center.y + m_IconCollider.size.y/2;
			float BOTTOM = m_IconCollider.center.y - m_IconCollider.size.y/2;
			for(int j=0; j<count; ++j){
				if(m_IconList[j].colliderEnabled){
					Vector3 pos = m_IconList[j].targetLocalPos;
					pos.x += m_IconList[j].velocity.x;
					pos.y += m_IconList[j].velocity.y;
					if(pos.x > RIGHT){
						pos.x = RIGHT;
					} else if(pos.x < LEFT){
						pos.x = LEFT;
					}
					if(pos.y > TOP){
						pos.y = TOP;
					} else if(pos.y < BOTTOM){
						pos.y = BOTTOM;
					}

					Vector3 localPos = m_IconList[j].transform.localPosition;
					// Closes a fraction of the gap each frame. With scale 0.5, an icon at 0 aiming
					// at 100 moves to 50, then to 75.
					localPos += (pos-localPos) * m_IconList[j].moveSpeedScale;
					m_IconList[j].transform.localPosition = localPos;
				}
			}
		}
	}

	//アイコン内の更新
	void UpdateIconTransform(BattleCharaIcon icon)
	{
		Vector3 worldPos = icon.parentPanzer.iconWorldPos;
		// Converts the background camera's world point to a screen point and then to UI world
		// space, so the icon lines up with the unit on screen.
		worldPos = m_BGCamera.WorldToScreenPoint(worldPos);
		worldPos = m_UICamera.ScreenToWorldPoint(worldPos);

		Vector3 nearestPoint = m_IconCollider.ClosestPointOnBounds(worldPos);
		bool noHit = m_NoHitAreaCollider.bounds.Contains(nearestPoint);
		if(noHit){
			//近接判定を取らずアイコンをキャラ位置に置く
			icon.colliderEnabled = false;
			icon.transform.position = worldPos;
		} else {
			//近接判定
			icon.colliderEnabled = true;
			// This distance of the projected unit from the controller's origin is the key for the
			// sort in LateUpdate. The int cast treats differences under 1 as ties.
			icon.sqrMagnitude = transform.InverseTransformPoint(worldPos).sqrMagnitude;
			Vector3 localPos = transform.InverseTransformPoint(nearestPoint);
			Vector3 target = icon.transform.localPosition;
			target += (localPos-target) * icon.iconTargetSpeedScale;
			icon.targetLocalPos = target;
			// Velocity is cleared each frame, so collision pushes from AdjustVelocity never build
			// up across frames.
			icon.velocity = Vector2.zero;
		}

		//回転算出
		Vector3 target2 = icon.parentPanzer.transform.position;
		target2 = m_BGCamera.WorldToScreenPoint(target2);
		target2 = m_UICamera.ScreenToWorldPoint(target2);
		Vector3 vectorToTarget = (target2 - nearestPoint);
		// Vector3.Angle is unsigned, so the cross product's z sets the sign. A unit to the right
		// gives (1,0,0), angle 90, and cross z +1, so the result is +90.
		float angle = Vector3.Angle(Vector3.down, vectorToTarget);
		Vector3 cross = Vector3.Cross(Vector3.down, vectorToTarget);
		if(cross.z < 0){
			angle = -angle;
		}
		icon.rotate = angle;
	}

	//近接チェック
	bool HitTestIcon(BattleCharaIcon a, BattleCharaIcon b)
	{
		Vector3 posA = a.targetLocalPos;
		Vector3 posB = b.targetLocalPos;
		float diffX = posB.x - posA.x;
		float diffY = posB.y - posA.y;
		float sumR = a.hitRadius + b.hitRadius;
		// Squared distances are compared, so no square root is needed. Touching circles (distance
		// equal to sumR) do not count as a hit.
		if(diffX*diffX + diffY*diffY < sumR*sumR){
			return true;
		}
		return false;
	}

	//近接時の移動量調整
	void AdjustVelocity(BattleCharaIcon my, BattleCharaIcon op)
	{
		Vector3 myPos = my.targetLocalPos;
		Vector3 opPos = op.targetLocalPos;
		Vector3 tgPos = myPos;
		float sumR = my.hitRadius + op.hitRadius;

		//左右に動かす
		float left  = m_NoHitAreaCollider.center.x - m_NoHitAreaCollider.size.x/2;
		float right = m_NoHitAreaCollider.center.x + m_NoHitAreaCollider.size.x/2;
		// Icons left or right of the no-hit area are pushed vertically. Those above or below it
		// are pushed horizontally, and icons in the corners get both.
		if(myPos.x > right || myPos.x < left){
			float diffY = Mathf.Abs(myPos.y - opPos.y);
			// The pair is apart by diffY and needs sumR. With sumR 40 and diffY 10, each icon
			// moves 15, giving a gap of 40.
			float diff = sumR - diffY;
			// On equal heights, the x order picks which icon goes up, so the pair still splits.
			if(Mathf.Approximately(myPos.y, opPos.y)){
				//TOP, BOTTOM として扱う
				if(myPos.x > opPos.x){
					tgPos.y += diff/2;
				} else {
					tgPos.y -= diff/2;
				}
			} else {
				if(myPos.y > opPos.y){
					tgPos.y += diff/2;
				} else {
					tgPos.y -= diff/2;
				}
			}
		}

		//上下に動かす
		float top    = m_NoHitAreaCollider.center.y + m_NoHitAreaCollider.size.y/2;
		float bottom = m_NoHitAreaCollider.center.y - m_NoHitAreaCollider.size.y/2;
		if(myPos.y > top || myPos.y < bottom){
			float diffX = Mathf.Abs(myPos.x - opPos.x);
			float diff = sumR - diffX;
			if(Mathf.Approximately(myPos.x, opPos.x)){
				//RIGHT, LEFT として扱う
				if(myPos.y > opPos.y){
					tgPos.x += diff/2;
				} else {
					tgPos.x -= diff/2;
				}
			} else {
				if(myPos.x > opPos.x){
					tgPos.x += diff/2;
				} else {
					tgPos.x -= diff/2;
				}
			}
		}

		Vector2 v = tgPos - myPos;
		// Pushes from several overlapping icons add up before the clamp step applies them.
		my.velocity += v;
	}

}
