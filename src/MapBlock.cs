/*
 * One vertical map segment holding a run of level buttons. On Start, each button is given its list
 * position plus levelIdOffet, so a block with offset 20 numbers its buttons 20, 21 and so on.
 * MapManager reads its index, offset, colours and rect transform.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class MapBlock : MonoBehaviour {


    public int blockIndex = 0;
    public int levelIdOffet = 0;

    public List<LevelButtonUI> levelButtons;

    public Color upUIColor;
    public Color downUIColor;

    public Color bgInGameBeginColor;
    public Color[] bgColorScheme;

    private RectTransform myRectTr;

    private float timeC = 0;

	// Use this for initialization
	void Start ()
    {
        myRectTr = GetComponent<RectTransform>();

        for (int i = 0; i < levelButtons.Count; i++)
        {
            levelButtons[i].Init(i + levelIdOffet);
        }
	}
	
	// Update is called once per frame
	void Update () {

	}

    /// <summary>
    /// Fetches the RectTransform on every call, so it works on a freshly instantiated block before
    /// its Start has run.
    /// </summary>
    public RectTransform GetRectTransform()
    {
        myRectTr = GetComponent<RectTransform>();
        return myRectTr;
    }

    public void InitLevelButtons()
    {

    }

    public override string ToString()
    {
        return name + " " + base.ToString();
    }
}
