using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A HUD bar: fills to value over maxValue and shows the value as text.
/// </summary>
public class UIBarScript : MonoBehaviour {

	public Image fill;
	public Text valueText;

	public void UpdateValue(int value, int maxValue) {
		fill.fillAmount = (float)value / maxValue;
		valueText.text = value.ToString();
	}
}
