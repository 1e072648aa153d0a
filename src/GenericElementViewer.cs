/*
 * Fills an icon, name and score display, changing only the parts whose argument is not null and
 * sizing the icon to its sprite's native size.
 */
using UnityEngine;
using UnityEngine.UI;

public class GenericElementViewer : MonoBehaviour
{
	public UnityEngine.UI.Image iconImage;
	public Text nameText;
	public Text scoreText;

	public void Setup(Sprite viewSprite = null, string name = null, int? score = null)
	{
		if (viewSprite != null)
		{
			iconImage.sprite = viewSprite;
			iconImage.SetNativeSize();
		}

		if (name != null)
			nameText.text = name;
				
		if (score != null)
			scoreText.text = score.ToString();
	}
}
