using System;
using System.Collections.Generic;
using UnityEngine;

public class MGSliderBar : MGBaseObject
{
	public MGBaseObject sliderBase;
	public MGBaseObject sliderHandle;
	public MGTextField sliderLabel;
	public float min = 0;
	public float max = 1;
	public float valDisplaymultiple = 1;
	public bool useRoundedDisplay = false;
	public string labelString = string.Empty;
	public string saveKey;
	public Action<MGSliderBar, float> changeCallback;
	public Action<MGSliderBar, float> saveCallback;
	public bool isHandleDown = false;
	private float _val;
	private List<Vector2> _overrideRanges = new List<Vector2>();
	private List<string> _overrideTexts = new List<string>();

	// Setting the value clamps it to min..max, moves the handle along the base and refreshes the label.
	public float val
	{
		get { return _val; }
		set
		{
			_val = Mathf.Clamp(value, min, max);
			if (sliderHandle != null && sliderBase != null)
			{
				float p = max > min ? (_val - min) / (max - min) : 0f;
				sliderHandle.lx = sliderBase.lx + (p - 0.5f) * sliderBase.w;
			}
			updateLabelDisplay();
		}
	}

	public string getValDisplay(float inVal)
	{
		float d = inVal * valDisplaymultiple;
		return useRoundedDisplay ? Mathf.Round(d).ToString() : d.ToString("0.##");
	}

	// uiTouchPos is in UI space; it is measured along the slider's own x axis so rotation and scale
	// are honoured.
	public void change(Vector3 uiTouchPos)
	{
		if (sliderBase == null)
		{
			return;
		}
		uiTouchPos.z = transform.position.z;
		float scaleX = transform.lossyScale.x != 0f ? transform.lossyScale.x : 1f;
		float localX = Vector3.Dot(uiTouchPos - transform.position, transform.right) / scaleX - sliderBase.lx;
		float p = sliderBase.w > 0f ? Mathf.Clamp01(localX / sliderBase.w + 0.5f) : 0f;
		val = min + (max - min) * p;
		if (changeCallback != null)
		{
			changeCallback(this, _val);
		}
	}

	public void save()
	{
		if (!string.IsNullOrEmpty(saveKey))
		{
			MGLocalStorage.setFloat(saveKey, _val);
		}
		if (saveCallback != null)
		{
			saveCallback(this, _val);
		}
	}

	// Values from "from" (inclusive) to "to" (exclusive) show the text instead of the number.
	public void addLabelOverride(float from, float to, string text)
	{
		_overrideRanges.Add(new Vector2(from, to));
		_overrideTexts.Add(text);
	}

	public void updateLabelDisplay()
	{
		if (sliderLabel == null)
		{
			return;
		}
		string display = getValDisplay(_val);
		for (int i = 0; i < _overrideRanges.Count; i++)
		{
			if (_val >= _overrideRanges[i].x && _val < _overrideRanges[i].y)
			{
				display = _overrideTexts[i];
				break;
			}
		}
		sliderLabel.setString(labelString + ": " + display);
	}
}
