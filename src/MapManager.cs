/*
 * Builds the level map as a vertical strip of block prefabs inside a scroll view, keeping only a
 * few consecutive blocks instantiated. One end-of-frame after Start, InitMapBlocks creates two
 * adjacent blocks around the target level, and the view then scrolls to that level. Each Update
 * converts the edge blocks' positions to canvas units. Reaching the top edge loads the next block
 * above and drops the lowest block, and reaching the bottom edge does the reverse. blocksOnMap
 * stays ordered by blockIndex, and block colours are pushed to UIColorizer when a level is chosen.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MapManager : MonoBehaviour
{
    private static MapManager instance;
    /// <summary>
    /// Set in Awake and cleared in OnDestroy. A second live instance throws in Awake.
    /// </summary>
    public static MapManager Instance { get { return instance; } }

    public List<GameObject> mapBlockPrefabs;

    public RectTransform mapRoot;
    public Canvas canv;
    public ScrollRect scrollRect;

    public GameObject loadingPref;

    //список блоков на экране
    public List<MapBlock> blocksOnMap;

    //точки для отслеживания кнопок для загрузки блоков
    public RectTransform upBlockRectTr;
    /// <summary>
    /// downBlockRectTr always points at blocksOnMap's first entry and upBlockRectTr at its last,
    /// and every load or delete reassigns them.
    /// </summary>
    public RectTransform downBlockRectTr;

    //смещение конурсов блоках
    [SerializeField]
    private MapScrollCorrectionValues correction;

    private int curBlockArrIdOnScreen = 0;
    /// <summary>
    /// Static, so it survives scene reloads: the first map built in the process centres on the last
    /// unlocked level, and later ones centre on the last opened level.
    /// </summary>
    private static bool firstLaunch = true;

    private float timeC = 0;

    private void Awake()
    {
        if (instance != null)
            throw new System.InvalidOperationException("Multiple instances of " + GetType() + "are not allowed!");
        instance = this;
    }

	// Use this for initialization
	void Start ()
    {
        blocksOnMap = new List<MapBlock>();

        GlobalActions.Instance.InvokeWithDelay(() => 
        {
            if (firstLaunch)
            {
                InitMapBlocks(GameData.Get().lastUnlockLevelId);
                PositionOnLastUnlockLevel(GameData.Get().lastUnlockLevelId);

                firstLaunch = false;
            }
            else
            {
                InitMapBlocks(GameData.Get().lastOpenedLevelId);
                PositionOnLastUnlockLevel(GameData.Get().lastOpenedLevelId);
            }
            // The colours come from the loaded blocks, so they are set once the blocks are in.
            ChangeBackUIColorByLevel(GameData.Get().lastUnlockLevelId);
        }, GlobalActions._waitForEndOfFrame);
    }
	
	// Update is called once per frame
	void Update ()
    {
        float screenHeigh = canv.pixelRect.height;
        float curHeigh = screenHeigh;

        float magicOffsetY = 0f;


        float magicOffsetXoY = 10;

        // When the canvas scale factor differs from its transform's x scale, the pixel height is
        // divided by their ratio and half of the result becomes a y offset. For example, height
        // 1920, scaleFactor 2 and localScale.x 0.01 give a ratio of 200, curHeigh 9.6 and an
        // offset of 4.8.
        if(canv.scaleFactor != canv.transform.localScale.x)
        {
            float changedScaleDif = canv.scaleFactor / canv.transform.localScale.x;

            curHeigh = curHeigh / changedScaleDif;
            magicOffsetY = 0.5f * curHeigh;

            magicOffsetXoY = magicOffsetXoY * changedScaleDif;
        }

        // Update does nothing until upBlockRectTr has been assigned, as InitMapBlocks does.
        if (upBlockRectTr == null)
            return;

        // upPos is the distance from the upper block's world y up to the top of the visible
        // height, and downPos is the distance from the lower block's world y to the bottom. Both
        // are converted to canvas-local units by dividing by the canvas scale.
        float upPos = (upBlockRectTr.position.y * -1 + curHeigh - magicOffsetY) / canv.transform.localScale.x;
        float downPos = (downBlockRectTr.position.y * -1 - magicOffsetY) / canv.transform.localScale.x;

        // With a block height of 2000 and a threshold of 10, an upPos of 1995 triggers the swap.
        // Loading one block and deleting one keeps the number of instantiated blocks constant, and
        // nothing happens once the last prefab is on screen.
        if (upPos > (upBlockRectTr.rect.height - magicOffsetXoY))
        {
            if (blocksOnMap[blocksOnMap.Count - 1].blockIndex < mapBlockPrefabs.Count - 1)
            {
                LoadNextUpBlock();
                DeleteDownBlock();
            }
        }
        else if (downPos < magicOffsetXoY)
        {
            // This mirrors the case above: the bottom edge has come within the threshold of the
            // lower block, and blocks are swapped only when a lower prefab exists.
            if (blocksOnMap[0].blockIndex > 0)
            {
                LoadNextDownBlock();
                DeleteUpBlock();
            }
        }
	}
    //--------------------------------------------------------------------------

    private void OnDestroy()
    {
        instance = null;
    }
    //--------------------------------------------------------------------------
    private void LoadNextUpBlock()
    {
        // The caller guarantees a next prefab exists. The new block is stretched to full width by
        // zeroing its horizontal offsets and placed directly on top of the current upper block.
        // The content root then grows by the new block's height.
        int blockPrefArrPos = blocksOnMap[blocksOnMap.Count - 1].blockIndex;

        GameObject blockPrefab = mapBlockPrefabs[blockPrefArrPos + 1];
        GameObject map = Instantiate(blockPrefab);
        blocksOnMap.Add(map.GetComponent<MapBlock>());

        RectTransform mapRectTr = blocksOnMap[blocksOnMap.Count - 1].GetRectTransform();
        mapRectTr.SetParent(mapRoot.transform);
        mapRectTr.localScale = Vector3.one;
        mapRectTr.offsetMax = new Vector2(0, mapRectTr.offsetMax.y);
        mapRectTr.offsetMin = new Vector2(0, mapRectTr.offsetMin.y);

        Vector3 mapPos = upBlockRectTr.localPosition;
        mapPos.y = mapPos.y + upBlockRectTr.rect.height;
        mapPos.z = 0;
        mapRectTr.localPosition = mapPos;


        Vector2 mapRootSize = mapRoot.sizeDelta;
        mapRootSize.y = mapRootSize.y + mapRectTr.rect.height;
        mapRoot.sizeDelta = mapRootSize;
        upBlockRectTr = blocksOnMap[blocksOnMap.Count - 1].GetRectTransform();
    }
    //--------------------------------------------------------------------------
    private void DeleteDownBlock()
    {
        // mapRoot's height stays the summed height of every prefab from index 0 up to the upper
        // block, so removing a block at the bottom leaves it unchanged.
        MapBlock mapBlock = blocksOnMap[0];
        blocksOnMap.RemoveAt(0);
        RectTransform mapRectTr = mapBlock.GetRectTransform();
        // The list entry is removed first, so index 0 is already the new lowest block when
        // downBlockRectTr is reassigned.
        Destroy(mapBlock.gameObject);

        downBlockRectTr = blocksOnMap[0].GetRectTransform();
    }
    //--------------------------------------------------------------------------
    private void LoadNextDownBlock()
    {
        int blockPrefArrPos = blocksOnMap[0].blockIndex;

        if (blockPrefArrPos == 0)
            return;

        GameObject blockPrefab = mapBlockPrefabs[blockPrefArrPos - 1];
        GameObject map = Instantiate(blockPrefab);
        blocksOnMap.Insert(0, map.GetComponent<MapBlock>());

        RectTransform mapRectTr = blocksOnMap[0].GetRectTransform();
        mapRectTr.SetParent(mapRoot.transform);
        // Moving the new block to first sibling keeps the child order matching blocksOnMap's
        // order.
        mapRectTr.SetAsFirstSibling();
        mapRectTr.localScale = Vector3.one;
        mapRectTr.offsetMax = new Vector2(0, mapRectTr.offsetMax.y);
        mapRectTr.offsetMin = new Vector2(0, mapRectTr.offsetMin.y);

        Vector3 mapPos = downBlockRectTr.localPosition;
        // Places the new block directly below the current lowest one. The root height already
        // covers it, so the height is not changed.
        mapPos.y = mapPos.y - mapRectTr.rect.height;
        mapPos.z = 0;
        mapRectTr.localPosition = mapPos;

        downBlockRectTr = blocksOnMap[0].GetRectTransform();
    }
    //--------------------------------------------------------------------------
    private void DeleteUpBlock()
    {
        MapBlock mapBlock = blocksOnMap[blocksOnMap.Count - 1];
        blocksOnMap.RemoveAt(blocksOnMap.Count - 1);
        RectTransform mapRectTr = mapBlock.GetRectTransform();

        Vector2 mapRootSize = mapRoot.sizeDelta;
        // Shrinks the root by the removed block's height, keeping the summed-height rule above.
        mapRootSize.y = mapRootSize.y - mapRectTr.rect.height;
        mapRoot.sizeDelta = mapRootSize;

        Destroy(mapBlock.gameObject);

        upBlockRectTr = blocksOnMap[blocksOnMap.Count - 1].GetRectTransform();
    }
    //--------------------------------------------------------------------------

    /*
     * корректировка позиции блоков для scrollRact
     */
    void CorrectPosMapBlocks()
    {
        float delta = 0;
        float deltaHeigth = 0;

        for (int i = 0; i < blocksOnMap.Count; i++)
        {
            RectTransform blockRectTr = blocksOnMap[i].GetRectTransform();
            Vector3 pos = blockRectTr.localPosition;

            deltaHeigth += blockRectTr.rect.height;

            if (i == 0)
            {
                delta = pos.y;
                pos.y = 0;
                blockRectTr.localPosition = pos;
            }
            else
            {
                pos.y = pos.y - delta;
                blockRectTr.localPosition = pos;
            }
        }

        Vector2 rootSize = mapRoot.sizeDelta;
        rootSize.y = deltaHeigth;
        mapRoot.sizeDelta = rootSize;

        float curNPos = scrollRect.verticalNormalizedPosition;
        float deltaNPos =  delta / deltaHeigth;

        scrollRect.verticalNormalizedPosition = curNPos - deltaNPos;
    }

    //cобытие на нажатие кнопки
    public void OnLevelButtonClick(int levelId)
    {
        ChangeBackUIColorByLevel(levelId);
    }

    //поменять цвет фона
    private void ChangeBackUIColorByLevel(int levelId)
    {
        MapBlock mapBlockSelect = null;
        // Picks the last loaded block whose levelIdOffet does not exceed levelId, which relies on
        // the list being sorted. For example, offsets 20 and 40 with level 45 pick the second
        // block, level 25 picks the first, and level 10 picks none, so the colours stay unchanged.
        for (int i = 0; i < blocksOnMap.Count; i++)
        {
            if(levelId >= blocksOnMap[i].levelIdOffet)
            {
                mapBlockSelect = blocksOnMap[i];
            }
            else if(levelId < blocksOnMap[i].levelIdOffet)
            {
                break;
            }
        }

        if (mapBlockSelect == null)
            return;

        UIColorizer.ScreenBgUpColor = mapBlockSelect.upUIColor;
        UIColorizer.ScreenBgColor = mapBlockSelect.downUIColor;

        UIColorizer.IngameBeginColor = mapBlockSelect.bgInGameBeginColor;
        UIColorizer.IngameBgColorScheme = mapBlockSelect.bgColorScheme;
    }

    //поменять цвет фона
    private void ChangeBackUIColorByBlockId(int blockId)
    {
        MapBlock mapBlockSelect = null;
        for (int i = 0; i < blocksOnMap.Count; i++)
        {
            if(blockId == blocksOnMap[i].blockIndex)
            {
                mapBlockSelect = blocksOnMap[i];
                break;
            }
        }

        if (mapBlockSelect == null)
            return;

        UIColorizer.ScreenBgUpColor = mapBlockSelect.upUIColor;
        UIColorizer.ScreenBgColor = mapBlockSelect.downUIColor;
    }

    //поменять цвет фона
    private void ChangeBackUIColorByBlock(MapBlock mapBlock)
    {
        if (mapBlock == null)
            return;

        UIColorizer.ScreenBgUpColor = mapBlock.upUIColor;
        UIColorizer.ScreenBgColor = mapBlock.downUIColor;
    }
    //--------------------------------------------------------------------------

    //реализация скролинга до последнего разблокированного уровня
    public void PositionOnLastUnlockLevel(int levelId)
    {
        // Levels up to 5 simply scroll to the bottom. Any other level is searched for among the
        // loaded blocks' button ranges, and when it is not found the search retries with levelId -
        // 1.
        if (levelId <= 5)
        {
            scrollRect.verticalNormalizedPosition = 0;
            return;
        }

        LevelButtonUI selectBut = null;
        MapBlock mapBlock = null;
        for (int i = 0; i < blocksOnMap.Count; i++)
        {
            if(levelId >= blocksOnMap[i].levelIdOffet && levelId < (blocksOnMap[i].levelIdOffet + blocksOnMap[i].levelButtons.Count))
            {
                mapBlock = blocksOnMap[i];
                selectBut = mapBlock.levelButtons[levelId - mapBlock.levelIdOffet];
                break;
            }
        }

        if(selectBut == null)
        {
            PositionOnLastUnlockLevel(levelId - 1);
            return;
        }

        // The normalised position is (button y + block y - a third of the canvas height) /
        // (content height - canvas height), clamped to 0..1. For example, 300 + 4000 - 1920 / 3 =
        // 3660, over 10000 - 1920 = 8080, gives about 0.45.
        float direction = (selectBut.GetComponent<RectTransform>().localPosition.y + mapBlock.GetRectTransform().localPosition.y - canv.GetComponent<RectTransform>().sizeDelta.y / 3) / (mapRoot.rect.height - canv.GetComponent<RectTransform>().sizeDelta.y);

        scrollRect.verticalNormalizedPosition = Mathf.Clamp01(direction);
    }
    //--------------------------------------------------------------------------

    //реализация первой загрузки карты блоков
    private void InitMapBlocks(int level)
    {
        int curMapBlock = 0;

        // Looks for the prefab whose button range contains the level, falling back to the last
        // prefab when none does.
        for (int i = 0; i < mapBlockPrefabs.Count; i++)
        {
            MapBlock mapBlockTemp = mapBlockPrefabs[i].GetComponent<MapBlock>();
            if(level >= mapBlockTemp.levelIdOffet && level < (mapBlockTemp.levelIdOffet + mapBlockTemp.levelButtons.Count))
            {
                curMapBlock = i;
                break;
            }
            else if(i == (mapBlockPrefabs.Count - 1))
            {
                curMapBlock = i;
                break;
            }
        }

        // One block must exist above the chosen one, so the index is capped at Count - 2. This
        // needs at least two prefabs.
        if(curMapBlock >= (mapBlockPrefabs.Count - 1))
        {
            curMapBlock = mapBlockPrefabs.Count - 2;
        }

        // A level in the lower half of its block is shown together with the block below it. For
        // example, with 20 buttons at offset 40, level 45 steps down one block and level 52 does
        // not.
        if (curMapBlock != 0)
        {
            MapBlock mapBlockTemp = mapBlockPrefabs[curMapBlock].GetComponent<MapBlock>();
            int halfLength = mapBlockTemp.levelButtons.Count / 2;

            if (level < mapBlockTemp.levelIdOffet + halfLength)
            {
                curMapBlock--;
            }
        }

        float closeRoof = 0;
        float mapRootHeight = 0;

        // Sums the heights of prefabs 0 to curMapBlock + 1 for the root height, and of those below
        // curMapBlock for closeRoof. For example, heights 2000, 2000 and 2500 with curMapBlock 1
        // give a root height of 6500 and a closeRoof of 2000.
        for (int i = 0; i < (curMapBlock + 2); i++)
        {
            MapBlock mapBlockTemp = mapBlockPrefabs[i].GetComponent<MapBlock>();
            float mapBlockHeight = mapBlockTemp.GetComponent<RectTransform>().rect.height;

            mapRootHeight += mapBlockHeight;

            if(i < curMapBlock)
            {
                closeRoof += mapBlockHeight;
            }
        }

        float openFloor = 0;

        //показываемые блоки
        for (int i = curMapBlock; i < (curMapBlock + 2); i++)
        {
            GameObject blockPrefab = mapBlockPrefabs[i];
            GameObject map = Instantiate(blockPrefab);
            blocksOnMap.Add(map.GetComponent<MapBlock>());

            RectTransform mapRectTr = blocksOnMap[blocksOnMap.Count - 1].GetRectTransform();
            mapRectTr.SetParent(mapRoot.transform);
            mapRectTr.localScale = Vector3.one;
            mapRectTr.offsetMax = new Vector2(0, mapRectTr.offsetMax.y);
            mapRectTr.offsetMin = new Vector2(0, mapRectTr.offsetMin.y);

            Vector3 mapPos = mapRectTr.localPosition;
            // The first block starts at closeRoof, and each following block sits on the previous
            // one, with openFloor tracking the running top edge.
            if (i == curMapBlock)
            {
                mapPos.y = closeRoof;
                openFloor = closeRoof + mapRectTr.rect.height;
            }
            else
            {
                mapPos.y = openFloor;
                openFloor += mapRectTr.rect.height;
            }

            mapPos.z = 0;
            mapRectTr.localPosition = mapPos;
        }

        downBlockRectTr = blocksOnMap[0].GetRectTransform();
        upBlockRectTr = blocksOnMap[blocksOnMap.Count - 1].GetRectTransform();

        Vector2 mapRootSize = mapRoot.sizeDelta;
        mapRootSize.y = mapRootHeight;
        mapRoot.sizeDelta = mapRootSize;
    }
}
