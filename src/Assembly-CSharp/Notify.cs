/*
 * Animates up to ten stacked on-screen notifications, each made of a text line, a badge quad and
 * an optional achievement quad owned by the GUI camera's MenuLayer. AddNotify fills the next slot
 * of a ten-entry ring buffer, and Update moves every active slot each frame. A slot rises fast to
 * its stack position, bounces there while its timer runs, then rises off the top and frees itself.
 * Removing one slot lowers every slot's order, so those still held climb into the gap. Start must
 * have found MenuLayer before AddNotify is called.
 */
using System;
using UnityEngine;

public class Notify : MonoBehaviour
{
	public struct notify
	{
		public float time;

		public int state;

		public int type;

		public float position;

		public int order;
	}

	public const int ATEXT = 28;

	public const int AQUAD = 34;

	public const int ACHQUAD = 44;

	/// <summary>
	/// Amplitude, decay rate and angular frequency of the damped-cosine bounce applied while a slot
	/// is in state 1.
	/// </summary>
	private const float A = 0.78125f;

	private const float b = 7f;

	private const float w = 50f;

	public notify[] notifyList = new notify[10];

	private MenuLayer _MenuLayer;

	private int currentNotifies;

	private int notifiesCount;

	private int sixstepsback;

	private float speed0;

	private float speed1;

	private float speed2;

	private float baseY;

	/// <summary>
	/// Moves slot i's badge and its achievement quad (0.171875 higher) to the same height, writing
	/// menu, home and base positions so they agree, zeroing dtMove and setting isUpdating.
	/// </summary>
	private void BadgePlace(int i, float position)
	{
		this._MenuLayer.GUIQuads[AQUAD + i].menuPosition.y = position;
		this._MenuLayer.GUIQuads[AQUAD + i].homePosition.y = position;
		this._MenuLayer.GUIQuads[AQUAD + i].basePosition.y = position;
		this._MenuLayer.GUIQuads[AQUAD + i].dtMove = 0f;
		this._MenuLayer.GUIQuads[AQUAD + i].isUpdating = true;
		this._MenuLayer.GUIQuads[ACHQUAD + i].menuPosition.y = position + 0.171875f;
		this._MenuLayer.GUIQuads[ACHQUAD + i].homePosition.y = position + 0.171875f;
		this._MenuLayer.GUIQuads[ACHQUAD + i].basePosition.y = position + 0.171875f;
		this._MenuLayer.GUIQuads[ACHQUAD + i].dtMove = 0f;
		this._MenuLayer.GUIQuads[ACHQUAD + i].isUpdating = true;
	}

	public void AddNotify(string s, int type = 1, int iconIndex = 0, int grade = 0)
	{
		this._MenuLayer.AnchoredText[ATEXT + this.currentNotifies].guiText.text = s;
		this._MenuLayer.AnchoredText[ATEXT + this.currentNotifies].SetActive(true);
		this.notifyList[this.currentNotifies].time = 0f;
		this.notifyList[this.currentNotifies].type = type;
		this.notifyList[this.currentNotifies].state = 0;
		this.notifyList[this.currentNotifies].order = this.notifiesCount;
		this.notifyList[this.currentNotifies].position = this._MenuLayer.viewBottom;
		// Badge row is picked at random; Random.Range on ints excludes the maximum, so type 2 gets
		// rows 24–30 and other types rows 0–21.
		int badgeMin;
		int badgeMax;
		if (type == 2)
		{
			badgeMin = 24;
			badgeMax = 31;
		}
		else
		{
			badgeMin = 0;
			badgeMax = 22;
		}
		// Only type 3 shows an achievement quad; other types get an empty texture rect.
		if (type == 3)
		{
			this._MenuLayer.GUIQuads[ACHQUAD + this.currentNotifies].textureRect = this._MenuLayer.ButtonPosCalculate(20 + grade);
		}
		else
		{
			this._MenuLayer.GUIQuads[ACHQUAD + this.currentNotifies].textureRect = new Rect(0f, 0f, 0f, 0f);
		}
		this._MenuLayer.UpdateQuadUVR(ACHQUAD + this.currentNotifies);
		this._MenuLayer.GUIQuads[AQUAD + this.currentNotifies].textureRect.y = UnityEngine.Random.Range(badgeMin, badgeMax) * 0.013671875f;
		this._MenuLayer.UpdateQuadUVR(AQUAD + this.currentNotifies);
		this.BadgePlace(this.currentNotifies, this.notifyList[this.currentNotifies].position);
		this.currentNotifies = ((this.currentNotifies >= 9) ? 0 : (this.currentNotifies + 1));
		this.notifiesCount++;
		// Once six or more are counted, the sixth-newest slot is forced to state 2 with time 10 so
		// it leaves. Example: the new slot is 1, so currentNotifies is 2 and the slot pushed out
		// is 2 + 4 = 6.
		if (this.notifiesCount >= 6)
		{
			this.sixstepsback = (((this.currentNotifies < 6) ? (this.currentNotifies + 4) : (this.currentNotifies - 6)));
			this.notifyList[this.sixstepsback].time = 10f;
			this.notifyList[this.sixstepsback].state = 2;
		}
		// Speeds and the top stack position are recomputed from viewTop on each add.
		this.speed0 = this._MenuLayer.viewTop * 6f;
		this.speed1 = this._MenuLayer.viewTop * 0.8f;
		this.speed2 = this._MenuLayer.viewTop * 2.8f;
		this.baseY = this._MenuLayer.viewTop - 0.375f;
	}

	private void Start()
	{
		this._MenuLayer = GameObject.Find("GUI Camera").GetComponent<MenuLayer>();
	}

	private void Update()
	{
		float bounce;
		float speed;
		for (int i = 0; i < 10; i++)
		{
			// Type 0 or less marks a free slot.
			if (this.notifyList[i].type <= 0)
			{
				continue;
			}
			// State 0 does not count time, so the bounce and five-second hold start only after the
			// slot lands.
			if (this.notifyList[i].state > 0)
			{
				this.notifyList[i].time += Time.deltaTime;
			}
			bounce = 0f;
			if (this.notifyList[i].time > 5f)
			{
				this.notifyList[i].state = 2;
			}
			switch (this.notifyList[i].state)
			{
			case 1:
				speed = this.speed1;
				break;
			case 0:
				speed = this.speed0;
				break;
			default:
				speed = this.speed2;
				break;
			}
			this.notifyList[i].position += speed * Time.deltaTime;
			if (this.notifyList[i].state == 1)
			{
				bounce = A * Mathf.Exp(-b * this.notifyList[i].time) * Mathf.Cos(w * this.notifyList[i].time);
			}
			// The stack position is baseY − 0.75 × order. A rising slot snaps to it and starts
			// bouncing, and a bouncing slot is held at it. State 2 is not held.
			if (this.notifyList[i].position > this.baseY - 0.75f * this.notifyList[i].order)
			{
				switch (this.notifyList[i].state)
				{
				case 0:
					this.notifyList[i].position = this.baseY - 0.75f * this.notifyList[i].order;
					this.notifyList[i].state = 1;
					break;
				case 1:
					this.notifyList[i].position = this.baseY - 0.75f * this.notifyList[i].order;
					break;
				}
			}
			this.BadgePlace(i, this.notifyList[i].position + bounce);
			// Past the top edge the slot is hidden and freed, and every order drops by one.
			if (this.notifyList[i].position > this._MenuLayer.viewTop + 0.65625f)
			{
				this.BadgePlace(i, -10f);
				this._MenuLayer.AnchoredText[ATEXT + i].SetActive(false);
				this.notifyList[i].type = 0;
				this.notifiesCount--;
				for (int j = 0; j < 10; j++)
				{
					this.notifyList[j].order--;
				}
			}
		}
	}
}
