/*
 * Keeps an on-screen log. A static instance set in Awake lets Append and Clear change its text
 * from anywhere. Tab toggles it, and OnGUI shows the text in a 550 by 200 scroll view over a 2000
 * by 2000 area.
 */
using UnityEngine;

public class DebugConsole : MonoBehaviour
{
    /// Console é uma classe que pode ser inicializada de qualquer lugar do código.
    /// Exemplo:
    /// DebugConsole.Append("Teste");
    
    private static DebugConsole instance;
    private string text = "teste";
    private Vector2 scrollPosition = Vector2.zero;
    
	public bool on = false;
    
    void Awake()
    {
        instance = this;
    }

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Tab))
		{
			on = !on;
		}
	}

    void OnGUI()
    {
        if (on)
        {
            GUI.skin.box.alignment = TextAnchor.UpperLeft;

            scrollPosition = GUI.BeginScrollView(
                new Rect(10, 10, 550, 200),
                scrollPosition,
                new Rect(0, 0, 2000, 2000)
            );

            GUI.Box(new Rect(10, 10, 2000, 2000), text);
            GUI.EndScrollView();
        }
    }

    /// <summary>
    /// Needs an instance that has run Awake; until then instance is null.
    /// </summary>
    public static void Append(string str)
    {
        instance.text += "\n" + str;
    }

    public static void Clear()
    {
        instance.text = string.Empty;
    }

}
