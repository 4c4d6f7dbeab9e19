/*
 * Renders every camera into an offscreen buffer at a chosen device resolution and writes the
 * result as a PNG under the project's data folder. LateUpdate polls keys: K (or a TakeHiResShot
 * call) takes one shot, B shoots each device of the chosen orientation, N repeats that batch for
 * every supported language, and L cycles the loaded language. Shots run as coroutines that share
 * currentDeviceType and the takinShot flag. Batch runs set a device type, call updateParameters
 * and await each shot in turn, then restore the original type.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SmartLocalization;

public class HiResScreenShots : MonoBehaviour
{
    /// <summary>
    /// Each value is also an index into DeviceResolutions, so this order must match that table:
    /// portrait, then landscape, for each device.
    /// </summary>
    public enum DeviceType
    {
        IPHONE_4_PORTRAIT = 0,
        IPHONE_4_LANDSCAPE = 1,
        IPHONE_5_PORTRAIT = 2,
        IPHONE_5_LANDSCAPE = 3,
        IPHONE_6_PORTRAIT = 4,
        IPHONE_6_LANDSCAPE = 5,
        IPHONE_6_PLUS_PORTRAIT = 6,
        IPHONE_6_PLUS_LANDSCAPE = 7,
        IPAD_PORTRAIT = 8,
        IPAD_LANDSCAPE = 9,
    }

    public enum Orientation
    {
        PORTRAIT,
        LANDSCAPE,
    }

    public static DeviceType[] DevicePortraits = new DeviceType[]
    {
        DeviceType.IPHONE_4_PORTRAIT,
        DeviceType.IPHONE_5_PORTRAIT,
        DeviceType.IPHONE_6_PORTRAIT,
        DeviceType.IPHONE_6_PLUS_PORTRAIT,
        DeviceType.IPAD_PORTRAIT,
    };

    public static DeviceType[] DeviceLandscapes = new DeviceType[]
    {
        DeviceType.IPHONE_4_LANDSCAPE,
        DeviceType.IPHONE_5_LANDSCAPE,
        DeviceType.IPHONE_6_LANDSCAPE,
        DeviceType.IPHONE_6_PLUS_LANDSCAPE,
        DeviceType.IPAD_LANDSCAPE,
    };

    public Material blitMaterial;
    public string filePrefix = "";
    public string fileSuffix = "";
    public bool dontDestroy = true;

    [Header("Structured path for files")]
    public bool structuredPath = true;
    public Orientation bathedOrientation = Orientation.PORTRAIT;
    public DeviceType currentDeviceType;

    /// <summary>
    /// These are overwritten from the device table in Start and whenever a batch switches devices,
    /// so inspector values here do not last.
    /// </summary>
    public int resWidth = 2550;
    public int resHeight = 3300;
    /// <summary>
    /// This table is indexed by (int)DeviceType; for example, IPHONE_5_LANDSCAPE (3) selects 1136 x
    /// 640.
    /// </summary>
    static Vector2[] DeviceResolutions = new Vector2[]
    {
        // IPHONE 4
        new Vector2(640, 960),      // portrait 3.5in
        new Vector2(960, 640),      // landscape 3.5in
	  
	  // IPHONE 5
	  new Vector2(640, 1136),	    // portrait 4in
	  new Vector2(1136, 640),     // landscape 4in
	  
	  // IPHONE 6
	  new Vector2(750, 1334),	    // portrait 4.7in
	  new Vector2(1334, 750),     // landscape 4.7in
	  
	  // IPHONE 6 PLUS
    new Vector2(1242, 2208),    // portrait 5.7
	  new Vector2(2208, 1242),    // lanadscape 5.7

      // IPAD
    new Vector2(1536, 2048),     // portrait iPad
    new Vector2(2048, 1536),     // landscape iPad
    };

    private bool takeHiResShot = false;

    /// <summary>
    /// Builds a timestamped path. With structuredPath, files are grouped by language and then by
    /// prefix plus size, for example
    /// screenshots/&lt;language&gt;/IPHONE_6_PORTRAIT_750x1334/screen_&lt;time&gt;&lt;suffix&gt;.png.
    /// The flat form puts language, prefix, size and time in one file name. The timestamp has
    /// one-second resolution, so two shots of the same device and language within that second
    /// produce the same path.
    /// </summary>
    public string ScreenShotName(int width, int height)
    {
        SmartLocalization.LanguageManager languageManager = SmartLocalization.LanguageManager.Instance;
        if (!structuredPath)
        {
            return string.Format("{0}/screenshots/{6}_{1}_screen_{2}x{3}_{4}_{5}.png",
                             Application.dataPath,
                             filePrefix,
                             width, height,
                             System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss"),
                             fileSuffix,
                             languageManager.LoadedLanguage.ToString());
        }
        else
        {
            return string.Format("{0}/screenshots/{1}/{2}/screen_{3}{4}.png",
                               Application.dataPath,
                               languageManager.LoadedLanguage.ToString(),
                             filePrefix + "_" + width + "x" + height,
                             System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss"),
                             fileSuffix);
        }
    }

    public void TakeHiResShot()
    {
        takeHiResShot = true;
    }

    private List<Camera> cameras;
    bool takinShot = false;
    void Awake()
    {
        cameras = new List<Camera>();
        takinShot = false;

        if (dontDestroy)
        {
            DontDestroyOnLoad(gameObject);
        }
    }

    void Start()
    {
        updateParameters();
    }

    void updateParameters()
    {
        filePrefix = currentDeviceType.ToString();
        // Casting the enum to int picks the row, so currentDeviceType must be one of the ten
        // declared values.
        Vector2 currentDeviceResolution = DeviceResolutions[(int)currentDeviceType];
        resWidth = (int)currentDeviceResolution.x;
        resHeight = (int)currentDeviceResolution.y;
    }

    void LateUpdate()
    {
        // The |= keeps a TakeHiResShot request pending until a frame in which no shot is running,
        // and then consumes it.
        takeHiResShot |= Input.GetKeyDown("k");
        if (takeHiResShot && !takinShot)
        {
            StartCoroutine(doCameraShot());
            takeHiResShot = false;
        }

        checkLanguageReload();
        if (Input.GetKeyDown(KeyCode.B))
        {
            StartCoroutine(doBatchedShot());
        }

        if (Input.GetKeyDown(KeyCode.N))
        {
            StartCoroutine(doLangShots());
        }
    }

    IEnumerator doBatchedShot()
    {
        DeviceType oldType = currentDeviceType;
        // The list is chosen by bathedOrientation, so one batch covers the five devices of a
        // single orientation.
        DeviceType[] batches = bathedOrientation == Orientation.PORTRAIT ? DevicePortraits : DeviceLandscapes;

        foreach (DeviceType type in batches)
        {
            currentDeviceType = type;
            updateParameters();

            // Yielding on the nested coroutine waits until that shot's file is written before the
            // next device is set.
            yield return StartCoroutine(doCameraShot());
        }

        currentDeviceType = oldType;
        updateParameters();
        yield return null;
    }

    IEnumerator doLangShots()
    {
        DeviceType oldType = currentDeviceType;
        DeviceType[] batches = bathedOrientation == Orientation.PORTRAIT ? DevicePortraits : DeviceLandscapes;

        LanguageManager languageManager = SmartLocalization.LanguageManager.Instance;
        List<SmartCultureInfo> supportLanguages = languageManager.GetSupportedLanguages();
        foreach (SmartCultureInfo culture in supportLanguages)
        {
            languageManager.ChangeLanguage(culture);
            // Two frames pass after the language switch, giving localized UI a chance to update
            // before capture.
            yield return null; yield return null;

            foreach (DeviceType type in batches)
            {
                currentDeviceType = type;
                updateParameters();

                yield return StartCoroutine(doCameraShot());
            }
        }

        // Файл SmartLocalization_LanguageData должен оказаться с умолчальным языком
        LanguageManager.ClearFromFile();

        currentDeviceType = oldType;
        updateParameters();
        yield return null;
    }

    IEnumerator doCameraShot()
    {
        takinShot = true;

        Vector2 res = DeviceResolutions[(int)currentDeviceType];
        int new_width = (int)res.x;
        int new_height = (int)res.y;

        int max_size = Mathf.Max(new_width, new_height); // makes it square!
        var sizeDelta = new Vector2(max_size, max_size);
        var buffRect = new Rect(0, 0, new_width, new_height);

        RenderTexture bigBufferRT = null;
        RenderTexture rt = null;
        RenderTexture cutoutBuffer = null;
        takinShot = true;

        bool prevState_useDynamicTexts = false;


        // Waiting for the end of the frame lets normal rendering finish before the cameras are
        // rendered again by hand.
        yield return new WaitForEndOfFrame();

        refreshCameras();
        // Sorting by ascending depth renders the cameras into the buffer in the same order Unity
        // uses to stack them.
        cameras.Sort((a, b) =>
        {
            if (a.depth < b.depth) return -1;
            else if (a.depth == b.depth) return 0;
            else return 1;
        });

        // The viewport is scaled so each camera covers max_size pixels measured in screen units.
        // For example, a 1080x1920 screen with max_size 1334 gives a normalized rect of about
        // 1.235 by 0.695.
        Rect renderViewport = new Rect(0.0f, 0.0f, (float)max_size / Screen.width, (float)max_size / Screen.height);

        // Создали буфер, в который все будем рендерить!
        bigBufferRT = RenderTexture.GetTemporary(max_size, max_size, 32, RenderTextureFormat.ARGBHalf);

        // Поставили у камер рендер в текстуру
        List<Rect> cameraRects = cameras.ConvertAll(c => c.rect);
        foreach (Camera c in cameras)
        {
            c.rect = renderViewport;
        }


        // One temporary target is reused for every camera. Each render is blitted through
        // blitMaterial onto the big buffer, so the layers combine according to that material.
        rt = RenderTexture.GetTemporary(max_size, max_size, 32, RenderTextureFormat.ARGBHalf);
        foreach (Camera c in cameras)
        {
            c.targetTexture = rt;
            c.Render();
            Graphics.Blit(rt, bigBufferRT, blitMaterial);
            c.targetTexture = null;
        }

        // Отдали слоям их камерный рект обратно
        for (int i = 0; i < cameras.Count; i++)
        {
            cameras[i].rect = cameraRects[i];
        }

        RenderTexture.ReleaseTemporary(rt);

        // Теперь у нас бесполезный буфер, нужный только, чтобы сохранить картинку!
        cutoutBuffer = RenderTexture.GetTemporary(new_width, new_height, 32, RenderTextureFormat.ARGBHalf);
        Texture2D cutoutTexture = new Texture2D(new_width, new_height, TextureFormat.ARGB32, false);

        // Копируем из огромного буфера в тот, который RenderTexture.active
        Graphics.Blit(bigBufferRT, cutoutBuffer);
        // Освобождаем огромный буфер
        RenderTexture.ReleaseTemporary(bigBufferRT);

        // ReadPixels reads from RenderTexture.active, which is why cutoutBuffer is made active
        // first.
        RenderTexture.active = cutoutBuffer;

        cutoutTexture.ReadPixels(buffRect, 0, 0, false);
        cutoutTexture.Apply();

        byte[] bytes = cutoutTexture.EncodeToPNG();
        // Only the PNG bytes are kept, so the texture is destroyed right after encoding.
        Destroy(cutoutTexture);

        string filename = ScreenShotName(new_width, new_height);

        string resultDir = System.IO.Path.GetDirectoryName(filename);
        // CreateDirectory also creates missing parent folders and does nothing if the folder
        // exists, so the first shot into a new language or size folder still succeeds.
        System.IO.Directory.CreateDirectory(resultDir);

        System.IO.File.WriteAllBytes(filename, bytes);
        Debug.Log(string.Format("Took screenshot to: {0}", filename));

        takinShot = false;
        RenderTexture.ReleaseTemporary(cutoutBuffer);
    }

    void refreshPanels()
    {
        UIPanel[] panels = FindObjectsOfType<UIPanel>();
        foreach (UIPanel panel in panels)
        {
            panel.UpdateAnchors();
            panel.SetDirty();
            panel.Update();
        }
    }

    void refreshCameras()
    {
        // The list is rebuilt on each shot from cameras on active objects, so cameras enabled
        // since the last shot are included.
        Camera[] allCams = FindObjectsOfType<Camera>();
        cameras = new List<Camera>(allCams);
    }

    void checkLanguageReload()
    {
        if (Input.GetKeyDown(KeyCode.L))
        {
            LanguageManager languageManager = LanguageManager.Instance;
            string oldLanguage = languageManager.LoadedLanguage;
            Debug.Log("Current language: " + oldLanguage);
            List<SmartCultureInfo> supportLanguages = languageManager.GetSupportedLanguages();
            int index = 0;
            // Finds the loaded language's position; if it is absent, the loop ends at Count and
            // the next step wraps to 0. For example, with three languages and the current one at
            // index 2, index becomes 3 and wraps to 0.
            for (index = 0; index < supportLanguages.Count; index++) if (supportLanguages[index].languageCode == oldLanguage) break;
            index++;
            if (index >= supportLanguages.Count) index = 0;
            Debug.Log("Change to: " + supportLanguages[index]);
            languageManager.ChangeLanguage(supportLanguages[index]);
        }
    }
}
