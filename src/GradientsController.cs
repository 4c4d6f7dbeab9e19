/*
 * Builds a vertical stack of gradient strips under this object, one strip for each adjacent pair
 * in colors. Update compares colors with savedColors, a copy taken at each rebuild, so a runtime
 * edit to colors causes a rebuild on the next frame.
 */
using UnityEngine;
using UnityEngine.UI.Extensions;

public class GradientsController : MonoBehaviour
{

    public GameObject gradientPrefab;

    public Color[] colors;

    public Color[] savedColors;

    private GameObject[] GradientGO;

	void Start ()
    {
        if (gradientPrefab == null)
            return;

        UpdateGradient();

    }
	

	void Update ()
    {
        if (!IsSameColorScheme(savedColors, colors))
        {
            UpdateGradient();
        }
    }

    void SaveScheme()
    {
        // Copied element by element so that later edits to colors show up as a difference from
        // savedColors.
        savedColors = new Color[colors.Length];
        for (int i = 0; i < colors.Length; i++)
        {
            savedColors[i] = colors[i];
        }
    }


    bool IsSameColorScheme(Color[] scheme1, Color[] scheme2)
    {
        // A null array on either side counts as different, so a missing savedColors forces a
        // rebuild.
        if (scheme1 == null || scheme2 == null)
            return false;

        if (scheme1.Length != scheme2.Length)
            return false;

        for (int i = 0; i < scheme1.Length; i++)
        {
            if (scheme1[i] != scheme2[i])
                return false;
        }

        return true;
    }

    void UpdateGradient()
    {
        SaveScheme();

        if (GradientGO != null)
        {
            for (int i = 0; i < GradientGO.Length; i++)
            {
                Destroy(GradientGO[i]);
            }
            GradientGO = null;
        }

        // With fewer than two colors no strips are made, and any old strips were already destroyed
        // above.
        if (colors != null && colors.Length >1)
        {
            RectTransform tempRectTransform = GetComponent<RectTransform>();
            float width = tempRectTransform.sizeDelta.x;
            float height = tempRectTransform.rect.height;
            // For example, a rect 300 high with 4 colors gives 3 strips, each 100 high.
            height /= colors.Length-1;
            GradientGO = new GameObject[colors.Length-1];
            for (int i = 0; i < colors.Length-1; i++)
            {
                GradientGO[i] = Instantiate(gradientPrefab, transform);

                RectTransform rect = GradientGO[i].GetComponent<RectTransform>();

                rect.sizeDelta = new Vector2(width, height);
                rect.anchoredPosition = new Vector2(0, 0);
                rect.anchorMin = new Vector2(0, 0);
                rect.anchorMax = new Vector2(1, 0);
                rect.pivot = new Vector2(0.5f, 0);

                // Strip i sits i strip heights above the rect's bottom edge, which its anchors name
                // whatever the rect's pivot.
                rect.anchoredPosition = new Vector2(0, i * height);

                UnityEngine.UI.Extensions.Gradient tempGradient = GradientGO[i].GetComponent<UnityEngine.UI.Extensions.Gradient>();
                // Each strip blends color i into color i+1, so neighbouring strips share their
                // boundary color.
                tempGradient.vertex1 = colors[i];
                tempGradient.vertex2 = colors[i + 1];
            }
        }

    }

}
