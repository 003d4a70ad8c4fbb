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

	private const float A = 0.78125f;

	private const float b = 7f;

	private const float w = 50f;

	public Notify.notify[] notifyList = new Notify.notify[10];

	private MenuLayer _MenuLayer;

	private int currentNotifies;

	private int notifiesCount;

	private int sixstepsback;

	private float speed0;

	private float speed1;

	private float speed2;

	private float baseY;

	private void BadgePlace(int i, float position)
	{
		this._MenuLayer.GUIQuads[34 + i].menuPosition.y = position;
		this._MenuLayer.GUIQuads[34 + i].homePosition.y = position;
		this._MenuLayer.GUIQuads[34 + i].basePosition.y = position;
		this._MenuLayer.GUIQuads[34 + i].dtMove = 0f;
		this._MenuLayer.GUIQuads[34 + i].isUpdating = true;
		this._MenuLayer.GUIQuads[44 + i].menuPosition.y = position + 0.171875f;
		this._MenuLayer.GUIQuads[44 + i].homePosition.y = position + 0.171875f;
		this._MenuLayer.GUIQuads[44 + i].basePosition.y = position + 0.171875f;
		this._MenuLayer.GUIQuads[44 + i].dtMove = 0f;
		this._MenuLayer.GUIQuads[44 + i].isUpdating = true;
	}

	public void AddNotify(string s, int type = 1, int iconIndex = 0, int grade = 0)
	{
		this._MenuLayer.AnchoredText[28 + this.currentNotifies].guiText.text = s;
		this._MenuLayer.AnchoredText[28 + this.currentNotifies].SetActive(true);
		this.notifyList[this.currentNotifies].time = 0f;
		this.notifyList[this.currentNotifies].type = type;
		this.notifyList[this.currentNotifies].state = 0;
		this.notifyList[this.currentNotifies].order = this.notifiesCount;
		this.notifyList[this.currentNotifies].position = this._MenuLayer.viewBottom;
		int num;
		int maxValue;
		if (type == 2)
		{
			num = 24;
			maxValue = 31;
		}
		else
		{
			num = 0;
			maxValue = 22;
		}
		if (type == 3)
		{
			this._MenuLayer.GUIQuads[44 + this.currentNotifies].textureRect = this._MenuLayer.ButtonPosCalculate(20 + grade);
		}
		else
		{
			this._MenuLayer.GUIQuads[44 + this.currentNotifies].textureRect = new Rect(0f, 0f, 0f, 0f);
		}
		this._MenuLayer.UpdateQuadUVR(44 + this.currentNotifies);
		this._MenuLayer.GUIQuads[34 + this.currentNotifies].textureRect.y = UnityEngine.Random.Range(num, maxValue) * 0.013671875f;
		this._MenuLayer.UpdateQuadUVR(34 + this.currentNotifies);
		this.BadgePlace(this.currentNotifies, this.notifyList[this.currentNotifies].position);
		this.currentNotifies = ((this.currentNotifies >= 9) ? 0 : (this.currentNotifies + 1));
		this.notifiesCount++;
		if (this.notifiesCount >= 6)
		{
			this.sixstepsback = (((this.currentNotifies < 6) ? (this.currentNotifies + 4) : (this.currentNotifies - 6)));
			this.notifyList[this.sixstepsback].time = 10f;
			this.notifyList[this.sixstepsback].state = 2;
		}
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
		int num2 = 0;
		float num3;
		float num4 = 0f;
		for (int i = 0; i < 10; i++)
		{
			if (this.notifyList[i].type <= 0)
			{
				continue;
			}
			if (this.notifyList[i].state > 0)
			{
				this.notifyList[i].time += Time.deltaTime;
			}
			num3 = 0f;
			if (this.notifyList[i].time > 5f)
			{
				this.notifyList[i].state = 2;
			}
			switch (this.notifyList[i].state)
			{
			case 1:
				num4 = this.speed1;
				break;
			case 0:
				num4 = this.speed0;
				break;
			default:
				num4 = this.speed2;
				break;
			}
			this.notifyList[i].position += num4 * Time.deltaTime;
			if (this.notifyList[i].state == 1)
			{
				num3 = 0.78125f * Mathf.Exp(-7f * this.notifyList[i].time) * Mathf.Cos(50f * this.notifyList[i].time);
			}
			if (this.notifyList[i].position > this.baseY - 0.75f * (float)this.notifyList[i].order)
			{
				switch (this.notifyList[i].state)
				{
				case 0:
					this.notifyList[i].position = this.baseY - 0.75f * (float)this.notifyList[i].order;
					this.notifyList[i].state = 1;
					break;
				case 1:
					this.notifyList[i].position = this.baseY - 0.75f * (float)this.notifyList[i].order;
					break;
				}
			}
			this.BadgePlace(i, this.notifyList[i].position + num3);
			if (this.notifyList[i].position > this._MenuLayer.viewTop + 0.65625f)
			{
				this.BadgePlace(i, -10f);
				this._MenuLayer.AnchoredText[28 + i].SetActive(false);
				this.notifyList[i].type = 0;
				this.notifiesCount--;
				for (int j = 0; j < 10; j++)
				{
					this.notifyList[j].order--;
				}
			}
			num2++;
		}
	}
}
