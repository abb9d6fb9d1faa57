/*
 * Hides its own object on enable when the ADS preference equals 1.
 */
using UnityEngine;
using UnityEngine.UI;
public class noadsbutton : MonoBehaviour
{
	private void OnEnable()
	{
		if (PlayerPrefs.GetInt("ADS") == 1)
		{
			gameObject.SetActive(false);
		}
	}
}
