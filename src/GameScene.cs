/*
 * Runs a grid puzzle of 0/1 bits read from a text level file. The player taps empty cells to cycle
 * each through 0, 1 and empty, and wins once every cell is filled with no four equal bits in a
 * row, column or diagonal. cellInfo keeps the level as given, while bitInfos holds the live board,
 * and every check reads only bitInfos. Start must run GetInfo before building sprites, because it
 * sets the grid size. Cells that form four in a row get a marked background, and the runs are kept
 * in fourMatches until ResetColor drops the ones that no longer hold.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Row i and column j of a grid cell.
/// </summary>
public class INDEX
{
    public int i;
    public int j;

    public INDEX(int _i, int _j)
    {
        this.i = _i;
        this.j = _j;
    }
}

/// <summary>
/// The level's data for one cell: the bit from the file and whether it is a given cell shown from
/// the start.
/// </summary>
public class CELLINFO
{
    public int bitInfo;
    public bool isVisible;

    public CELLINFO(int _bitInfo, bool _isVisible)
    {
        this.bitInfo = _bitInfo;
        this.isVisible = _isVisible;
    }
}

public class GameScene : MonoBehaviour
{
    public GameObject bgPrefab;
    public GameObject[] visBitPrefab;
    public GameObject[] invisBitPrefab;
    public TextAsset textAsset;
    public GameObject canvasSS;
    public GameObject canvasInstruct;
    public Text txtLevel;

    private Vector2[,] gPosArr;
    private GameObject[,] bgInstArr;
    private GameObject[,] bitInstArr;
    /// <summary>
    /// Fixed level data. It is never changed by taps.
    /// </summary>
    private CELLINFO[,] cellInfo;
    /// <summary>
    /// The live board: -1 for an empty cell, otherwise the bit 0 or 1. Given cells start with their
    /// bit, and hidden cells start at -1.
    /// </summary>
    private int[,] bitInfos;
    private int toggle;
    private Color bgColor;
    private int MAX_ROW = 9;
    private int MAX_COL = 9;
    private float gDesignWidth = 1f;
    private bool touchAllowed=true;

    /// <summary>
    /// Runs of four or more equal bits whose backgrounds are painted markColor. They are added by
    /// SetColor and removed by ResetColor or Clear.
    /// </summary>
    private List<List<INDEX>> fourMatches = new List<List<INDEX>>();

    private void Awake()
    {
        // An orthographic size of half the screen height divided by 100 makes one world unit equal
        // 100 screen pixels. GetPos and InstGO depend on this.
        Camera.main.orthographicSize = Screen.height / 100f / 2f;
        Application.targetFrameRate = 60;
    }
    // Start is called before the first frame update
    void Start()
    {
        // GetInfo must come first: it replaces the default 9x9 size with the level's size and
        // fills cellInfo and bitInfos.
        GetInfo();

        gPosArr = GetPos(MAX_ROW, MAX_COL, ref gDesignWidth);
        bgInstArr = new GameObject[MAX_ROW, MAX_COL];
        for (int i = 0; i < MAX_ROW; i++)
        {
            for (int j = 0; j < MAX_COL; j++)
            {
                bgInstArr[i,j] = InstGO(bgPrefab, gPosArr[i,j],gDesignWidth*Common.W_BG_P,Common.CELL_ZORDER);
                bgInstArr[i, j].name = MakeAName("bg", i, j);
                // Only hidden cells keep a collider, so the tap raycast in Update can hit only
                // cells the player may change.
                if(cellInfo[i,j].isVisible)
                    bgInstArr[i, j].GetComponent<Collider2D>().enabled = false;
            }
        }

        // The background colour is read before any cell is marked, so Clear and ResetColor can
        // restore it.
        bgColor = bgInstArr[0, 0].GetComponent<SpriteRenderer>().color;

        InitBitInst();

        // On the first play the instruction canvas is shown and the banner stays hidden until
        // BtnOkClick. Later plays show the banner at once.
        if(Common.GetInt(Common.KEY_FIRST_PLAY)==0)
        {
            Common.SetInt(Common.KEY_FIRST_PLAY,1);
            canvasInstruct.SetActive(true);
        }
        else
        {
            Common.ShowBanner();
        }

        Common.CreateAds();
    }

    string MakeAName(string _name, int _i, int _j)
    {
        return _name + "_" + _i.ToString() + "_" + _j.ToString();
    }

    /// <summary>
    /// Loads the current level line and fills cellInfo and bitInfos. Rows are split on '|', cells
    /// on ',', and each cell's fields on '_'. Field 2 is the bit and field 3 the visibility flag.
    /// </summary>
    void GetInfo()
    {
        int levelInt = Common.GetInt(Common.KEY_LEVEL);

        // The saved level is 0-based, so level 0 is shown as "1/200".
        UpdateText(txtLevel, (levelInt + 1).ToString() + "/" + Common.MAX_LEVEL.ToString());

        string[] levelInfoArr = ReadAllLines(textAsset);
        string infoStr = levelInfoArr[levelInt];
        string[] rowInfo = infoStr.Split('|');

        // The column count comes from the first row. Every later row is read with that same count.
        MAX_ROW = rowInfo.Length;
        MAX_COL = rowInfo[0].Split(',').Length;
        cellInfo = new CELLINFO[MAX_ROW, MAX_COL];
        bitInfos = new int[MAX_ROW, MAX_COL];

        for (int i = 0; i < MAX_ROW; i++)
        {
            string[] colInfo = rowInfo[i].Split(',');
            for (int j = 0; j < MAX_COL; j++)
            {
                bool isVis = false;
                string[] _infoArr = colInfo[j].Split('_');
                int bitInt = int.Parse(_infoArr[2]);
                int visInt = int.Parse(_infoArr[3]);
                // A flag of 0 marks a given cell, whose bit goes into the live board. Any other
                // value leaves the cell empty (-1) for the player to fill, although its bit is
                // still kept in cellInfo.
                if(visInt==0)
                {
                    isVis = true;
                    bitInfos[i, j] = bitInt;
                }    
                else
                {
                    isVis = false;
                   bitInfos[i, j] = -1;
                }    
                CELLINFO cell = new CELLINFO(bitInt, isVis);
                cellInfo[i, j] = cell;
            }
        }
    }

    string[] ReadAllLines(TextAsset textFile)
    {
        // Also strips carriage returns, so fields from files with CRLF line endings carry no
        // trailing '\r'.
        string[] allLines = textFile.text.Split('\n');
        for (int i = 0; i < allLines.Length; i++)
        {
            allLines[i] = allLines[i].Replace("\n", string.Empty);
            allLines[i] = allLines[i].Replace("\r", string.Empty);
        }
        return allLines;
    }
    

    List<INDEX> GetAllInvis()
    {
        List<INDEX> invisLst = new List<INDEX>();
        for (int i = 0; i < MAX_ROW; i++)
        {
            for(int j=0;j<MAX_COL;j++)
            {
                if(!cellInfo[i,j].isVisible)
                {
                    invisLst.Add(new INDEX(i,j));
                }    
            }
        }
        return invisLst;
    }

    /// <summary>
    /// Appends the index only when no entry with the same row and column is already present.
    /// </summary>
    void AddToLst(INDEX index,List<INDEX> lst)
    {
        
        bool isExisted = false;
        for (int k = 0; k < lst.Count; k++)
        {
            if (lst[k].j == index.j && lst[k].i == index.i)
            {
                isExisted = true;
                break;
            }
        }        
        if (!isExisted)
        {
            lst.Add(index);
        }
        
    }

    /// <summary>
    /// Creates sprites only for given cells. Hidden cells get no object until the player taps them.
    /// </summary>
    void InitBitInst()
    {
        bitInstArr = new GameObject[MAX_ROW, MAX_COL];
        for (int i = 0; i < MAX_ROW; i++)
        {
            for (int j = 0; j < MAX_COL; j++)
            {
                int bitInt = cellInfo[i, j].bitInfo;
                if (bitInt>-1)
                {
                    if (cellInfo[i, j].isVisible)
                    {
                        bitInstArr[i, j] = InstGO(visBitPrefab[bitInt], gPosArr[i,j],Common.W_BIT_P* gDesignWidth, Common.CELL_ZORDER + 1);
                    }
                    else
                    {
                        bitInstArr[i, j] = null;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Like InitBitInst, but also draws hidden cells with their stored bit from invisBitPrefab,
    /// which shows the level's full bit layout.
    /// </summary>
    void InitBitInstTest()
    {
        bitInstArr = new GameObject[MAX_ROW, MAX_COL];
        for (int i = 0; i < MAX_ROW; i++)
        {
            for (int j = 0; j < MAX_COL; j++)
            {
                int bitInt = cellInfo[i, j].bitInfo;
                if (bitInt > -1)
                {
                    if (cellInfo[i, j].isVisible)
                    {
                        bitInstArr[i, j] = InstGO(visBitPrefab[bitInt], gPosArr[i, j], Common.W_BIT_P * gDesignWidth, Common.CELL_ZORDER + 1);
                    }
                    else
                    {
                        bitInstArr[i, j] = InstGO(invisBitPrefab[bitInt], gPosArr[i, j], Common.W_BIT_P * gDesignWidth, Common.CELL_ZORDER + 1);
                    }
                }
                else
                    bitInstArr[i, j] = null;

            }
        }
    }

    /// <summary>
    /// Collects cells whose level bit is -1, the value FindMatch writes into cellInfo.
    /// </summary>
    List<INDEX> GetAvailCells()
    {
        List<INDEX> indexLst = new List<INDEX>();
        for (int i = 0; i < MAX_ROW; i++)
        {
            for(int j=0;j<MAX_COL;j++)
            {
                if(cellInfo[i,j].bitInfo==-1)
                {
                    indexLst.Add(new INDEX(i,j));
                }    
            }
        }    
        return indexLst;
    }

    
    /// <summary>
    /// Parses names built by MakeAName ("bg_i_j") back into row and column.
    /// </summary>
    void BreakName(string _name, ref int i, ref int j)
    {
        string[] infoStr = _name.Split('_');
        i = int.Parse(infoStr[1]);
        j = int.Parse(infoStr[2]);
    }

    // Update is called once per frame
    void Update()
    {
        if (touchAllowed && Input.GetMouseButtonDown(0))
        {
            // A zero-direction ray tests only the collider under the touch point.
            RaycastHit2D hit2D = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
            if (hit2D)
            {
                int i = -1;
                int j = -1;
                BreakName(hit2D.transform.name, ref i, ref j);
                if (i > -1)
                {
                    Common.ClickSound();
                    // Each tap cycles a hidden cell: empty to 0 (new sprite), 0 to 1 (sprite
                    // swapped), 1 to empty (sprite destroyed).
                    if (bitInfos[i, j] == -1) //If Not Visible Bit, change color, add Bit
                    {
                        bitInfos[i, j] = 0;
                        bitInstArr[i, j] = InstGO(invisBitPrefab[0],gPosArr[i,j], Common.W_BIT_P * gDesignWidth, Common.CELL_ZORDER + 1);

                        List<List<INDEX>> indexLst = GetAllFours(i, j);
                        if (indexLst.Count > 0)
                        {
                            SetColor(indexLst);
                        }
                        else
                        {
                            // No new run was found, so runs that were marked earlier are checked
                            // again, and the ones this change broke are cleared.
                            ResetColor(fourMatches);
                        }

                    }
                    else if (bitInfos[i, j] == 0)
                    {
                        bitInfos[i, j] = 1;
                        bitInstArr[i, j].GetComponent<SpriteRenderer>().sprite = invisBitPrefab[1].GetComponent<SpriteRenderer>().sprite;
                        List<List<INDEX>> indexLst = GetAllFours(i, j);
                        if (indexLst.Count > 0)
                        {
                            // Clears first the runs that the 0-to-1 change broke, then marks the
                            // new runs.
                            ResetColor(fourMatches);
                            SetColor(indexLst);
                        }
                        else
                        {
                            ResetColor(fourMatches);
                        }

                    }
                    else if (bitInfos[i, j] == 1)
                    {
                        // An emptied cell breaks every run through it, so ResetColor clears them
                        // all.
                        bitInfos[i, j] = -1;
                        Destroy(bitInstArr[i, j]);
                        ResetColor(fourMatches);

                    }
                    CheckResult();
                }
            }
        }
    }

    /// <summary>
    /// Scans for any empty cell. The puzzle is solved only when the board is full and CheckAll
    /// finds no four equal bits in a line. It then blocks input, plays the success sound and starts
    /// GameSuccess.
    /// </summary>
    void CheckResult()
    {
        bool isOk = true;
        for (int i = 0; i < MAX_ROW; i++)
        {
            for (int j = 0; j < MAX_COL; j++)
            {
                if (bitInfos[i, j] == -1)
                {
                    isOk = false;
                    break;
                }
                if (!isOk)
                    break;
            }
        }
        if(!CheckAll() && isOk)
        {
            touchAllowed = false;
            Debug.Log("Done !!!");
            Common.PlayGameSSSound();
            StartCoroutine(GameSuccess(2f));
        }    
    }

    /// <summary>
    /// Paints every cell of each run with markColor and records the run in fourMatches.
    /// </summary>
    void SetColor(List<List<INDEX>> lst)
    {
        for (int i = 0; i < lst.Count; i++)
        {
            List<INDEX> subLst = lst[i];
            for (int j = 0; j < subLst.Count; j++)
            {
                bgInstArr[subLst[j].i, subLst[j].j].GetComponent<SpriteRenderer>().color = Common.markColor;
            }
            fourMatches.Add(subLst);
        }
    }

    /// <summary>
    /// Each run whose consecutive cells no longer hold equal values has its backgrounds restored
    /// and is removed. The scan then restarts at 0, so every remaining run is repainted after the
    /// last removal, and cells shared with a removed run get their mark back.
    /// </summary>
    void ResetColor(List<List<INDEX>> lst)
    {
        for(int i=0;i<lst.Count;)
        {
            List<INDEX> subLst = lst[i];
            bool isOk = true;
            for(int j=0;j<subLst.Count-1;j++)
            {
                if(bitInfos[subLst[j].i, subLst[j].j] != bitInfos[subLst[j+1].i, subLst[j+1].j])
                {
                    isOk = false;
                    break;
                }    
            }

            if(!isOk)
            {
                for (int j = 0; j < subLst.Count; j++)
                {
                    bgInstArr[subLst[j].i, subLst[j].j].GetComponent<SpriteRenderer>().color = bgColor;
                }
                lst.RemoveAt(i);
                i = 0;
            }    
            else
            {
                for (int j = 0; j < subLst.Count; j++)
                {
                    bgInstArr[subLst[j].i, subLst[j].j].GetComponent<SpriteRenderer>().color = Common.markColor;
                }
                i++;
            }    

        }    
    }

    /// <summary>
    /// Builds the run of equal values through (_i,_j) in each of four lines: the row, the column,
    /// the down-right diagonal and the up-right diagonal. Each run extends both ways from the cell
    /// until a different value appears. A run is returned only if it has at least 4 cells including
    /// the tapped one. For example, a row 1,0,0,[0],0,1 gives a run of 4.
    /// </summary>
    List<List<INDEX>> GetAllFours(int _i, int _j)
    {
        List<List<INDEX>> lst = new List<List<INDEX>>();
        List<INDEX> temp = new List<INDEX>();

        temp.Add(new INDEX(_i, _j));


        for (int j = _j+1; j < MAX_COL; j++)
        {
            if (bitInfos[_i, _j] == bitInfos[_i, j])
            {
                temp.Add(new INDEX(_i,j));
            }
            else
                break;
        }
       
        for (int j = _j - 1; j >= 0; j--)
        {
            if (bitInfos[_i, _j] == bitInfos[_i, j])
            {
                temp.Add(new INDEX(_i,j));
            }
            else
                break;
        }
        if(temp.Count>=4)
        {
            lst.Add(temp);
        }
        List<INDEX> temp1 = new List<INDEX>();
        temp1.Add(new INDEX(_i, _j));

        for (int i = _i + 1; i < MAX_ROW; i++)
        {
            if (bitInfos[_i, _j] == bitInfos[i, _j])
            {
                temp1.Add(new INDEX(i,_j));
            }
            else
                break;
        }
        for (int i = _i - 1; i >= 0; i--)
        {
            if (bitInfos[_i, _j] == bitInfos[i, _j])
            {
                temp1.Add(new INDEX(i,_j));
            }
            else
                break;
        }
        if (temp1.Count >= 4)
        {
            lst.Add(temp1);
        }

        List<INDEX> temp2 = new List<INDEX>();

        temp2.Add(new INDEX(_i, _j));
        int k = 0;

        // w limits each diagonal walk to MAX_COL+1 steps, on top of the grid-edge checks.
        int w = 0;
        while (true)
        {
            k++;
            if (_i + k < MAX_ROW && _j + k < MAX_COL)
            {
                if (bitInfos[_i, _j] == bitInfos[_i+k, _j+k])
                {
                    temp2.Add(new INDEX(_i+k, _j+k));
                }
                else
                    break;
            }
            else
                break;
            w++;
            if (w > MAX_COL)
                break;
        }

        k = 0;
        w = 0;
        while (true)
        {
            k++;
            if (_i - k >=0 && _j - k >= 0)
            {
                if (bitInfos[_i, _j] == bitInfos[_i - k, _j - k])
                {
                    temp2.Add(new INDEX(_i - k, _j - k));
                }
                else
                    break;
            }
            else
                break;
            w++;
            if (w > MAX_COL)
                break;
        }
        if (temp2.Count >= 4)
        {
            lst.Add(temp2);
        }

        List<INDEX> temp3 = new List<INDEX>();

        temp3.Add(new INDEX(_i, _j));

        k = 0;
        w = 0;
        while (true)
        {
            k++;
            if (_i - k >=0 && _j + k < MAX_COL)
            {
                if (bitInfos[_i, _j] == bitInfos[_i-k, _j+k])
                {
                    temp3.Add(new INDEX(_i-k, _j+k));
                }
                else
                    break;
            }
            else
                break;
            w++;
            if (w > MAX_COL)
                break;
        }
        k = 0;
        w = 0;
        while (true)
        {
            k++;
            if (_i + k < MAX_ROW && _j - k >= 0)
            {
                if (bitInfos[_i, _j] == bitInfos[_i+k, _j-k])
                {
                    temp3.Add(new INDEX(_i+k, _j-k));
                }    
                else
                    break;
            }
            else
                break;
            w++;
            if (w > MAX_COL)
                break;
        }
         if (temp3.Count >= 4)
        {
            lst.Add(temp3);
        }
        return lst;
    }

    /// <summary>
    /// Works out screen-pixel centres for each cell and passes the cell width out through dw. Row 0
    /// is at the top. For example, on a 1080x1920 screen with 9 columns, the width is 0.98*1080/9 =
    /// 117.6. That is under the 1920*0.68 cap, so the margin is 10.8 and column 0's centre x is
    /// 69.6.
    /// </summary>
    Vector2[,] GetPos(int numRow,int numCol,ref float dw)
    {
        Vector2[,] posArr = new Vector2[numRow, numCol];
        float cellWidth;

        cellWidth = (1f - Common.SIDE_P) * Screen.width / numCol;

        // Limits the grid width to WIDTH_LIMIT_P of the screen height, so wide screens keep the
        // grid from growing too tall.
        if (cellWidth*numCol>Screen.height*Common.WIDTH_LIMIT_P)
        {
            cellWidth = Screen.height * Common.WIDTH_LIMIT_P / numCol;
        }    
        dw = cellWidth;

        float sideWidth = (Screen.width - cellWidth * numCol) / 2f;

        // The starting y sits half a cell above the grid's top edge. The first subtraction in the
        // loop then lands on the centre of row 0, and the grid stays centred at CENTER_R of the
        // screen height.
        float y0_lb = Screen.height * Common.CENTER_R + cellWidth * (numRow / 2f);

        y0_lb += cellWidth / 2f;

        for (int i = 0; i < numRow; i++)
        {
            y0_lb -= cellWidth;
            float x0_lb = sideWidth - cellWidth / 2f;
            for (int j = 0; j < numCol; j++)
            {
                x0_lb += cellWidth;
                posArr[i, j] = Camera.main.ScreenToWorldPoint(new Vector2(x0_lb, y0_lb));
            }
        }

        return posArr;
    }

    /// <summary>
    /// Scales the sprite by dw divided by its pixel width, so its drawn size follows the cell width
    /// dw. With the camera at 100 pixels per unit, this matches the cell on screen when the sprite
    /// uses 100 pixels per unit. The sorting order puts bits (CELL_ZORDER+1) above backgrounds.
    /// </summary>
    GameObject InstGO(GameObject _go, Vector2 pos,float dw, int zorder)
    {
        GameObject instGo = Instantiate(_go, pos, Quaternion.identity);
        float scaleRate = dw / instGo.GetComponent<SpriteRenderer>().sprite.rect.width;
        instGo.transform.localScale = new Vector2(scaleRate, scaleRate);
        instGo.GetComponent<SpriteRenderer>().sortingOrder = zorder;
        return instGo;
    }

    /// <summary>
    /// Adds every window of 4 consecutive cells in the line. A line of n cells gives n-3 windows,
    /// and a line shorter than 4 gives none.
    /// </summary>
    void FilterFour(List<INDEX> lst,List<List<INDEX>> _finalLst)
    {
        for (int i = 0; i <= lst.Count - 4; i++)
        {
            List<INDEX> fList = new List<INDEX>();
            for (int j = i; j < i + 4; j++)
            {
                fList.Add(new INDEX(lst[j].i, lst[j].j));
            }
            _finalLst.Add(fList);
        }
    }

    /// <summary>
    /// Lists every 4-cell window on the board: rows, columns, up-right diagonals starting in column
    /// 0 or ending in the last column, and down-right diagonals starting on the top row or the left
    /// column.
    /// </summary>
    List<List<INDEX>> GetAllFours()
    {
        List<List<INDEX>> finalLst = new List<List<INDEX>>();

        for (int i = 0; i < MAX_ROW; i++)
        {
            List<INDEX> temp = new List<INDEX>();
            for (int j = 0; j < MAX_COL; j++)
            {
                temp.Add(new INDEX(i, j));
            }
            FilterFour(temp, finalLst);
        }
        for (int i = 0; i < MAX_COL; i++)
        {
            List<INDEX> temp = new List<INDEX>();
            for (int j = 0; j < MAX_ROW; j++)
            {
                temp.Add(new INDEX(j, i));
            }
            FilterFour(temp, finalLst);
        }

        // Up-right diagonals from (i,0). They start at i=3, because shorter lines hold no window
        // of 4.
        for(int i=3;i<MAX_ROW;i++)
        {
            List<INDEX> temp = new List<INDEX>();
            for(int k=0;k<=i;k++)
            {
                temp.Add(new INDEX(i-k,k));
            }
            FilterFour(temp, finalLst);
        }

        for (int i = 1; i < MAX_ROW-3; i++)
        {
            List<INDEX> temp = new List<INDEX>();
            int next = i;
            for (int k = MAX_COL-1; k >=i; k--)
            {
                temp.Add(new INDEX(next,k));
                next++;
            }
            FilterFour(temp, finalLst);
        }
        for (int i = 0; i < MAX_COL - 3; i++)
        {
            List<INDEX> temp = new List<INDEX>();
            for (int k = 0; k < MAX_ROW - i; k++)
            {
                temp.Add(new INDEX(k, k+i));
            }
            FilterFour(temp, finalLst);
        }

        for (int i = 1; i < MAX_ROW - 3; i++)
        {
            List<INDEX> temp = new List<INDEX>();
            for (int k = 0; k < MAX_COL - i; k++)
            {
                temp.Add(new INDEX(i+k, k));
            }
            FilterFour(temp, finalLst);
        }

        return finalLst;
    }

    /// <summary>
    /// Scans the same line groups as GetAllFours() and returns true as soon as any line holds four
    /// consecutive equal filled cells. CheckResult treats true as "not solved".
    /// </summary>
    bool CheckAll()
    {
        bool isOk = false;

        bool isOk1 = false;
        for (int i=0;i<MAX_ROW;i++)
        {
            List<INDEX> lst = new List<INDEX>();
            for(int j=0;j<MAX_COL;j++)
            {
                lst.Add(new INDEX(i,j));
            }
            isOk1 = IsFourSet(lst);
            if(isOk1)
                break;
        }

        bool isOk2 = false;
        for (int i = 0; i < MAX_COL; i++)
        {
            List<INDEX> lst = new List<INDEX>();
            for (int j = 0; j < MAX_ROW; j++)
            {
                lst.Add(new INDEX(j, i));
            }
            isOk2 = IsFourSet(lst);
            if (isOk2)
                break;
        }

         bool isOk3 = false;
        for (int i = 3; i < MAX_ROW; i++)
        {
            List<INDEX> lst = new List<INDEX>();
            for (int k = 0; k <= i; k++)
            {
                lst.Add(new INDEX(i - k, k));
            }
            isOk3 = IsFourSet(lst);
            if (isOk3)
                break;
        }

        bool isOk4= false;
        for (int i = 1; i < MAX_ROW - 3; i++)
        {
            List<INDEX> lst = new List<INDEX>();
            int next = i;
            for (int k = MAX_COL - 1; k >= i; k--)
            {
                lst.Add(new INDEX(next, k));
                next++;
            }
            isOk4 = IsFourSet(lst);
            if (isOk4)
                break;
        }

        bool isOk5 = false;
        for (int i = 0; i < MAX_COL - 3; i++)
        {
            List<INDEX> lst = new List<INDEX>();
            for (int k = 0; k < MAX_ROW - i; k++)
            {
                lst.Add(new INDEX(k, k+i));
            }
            isOk5 = IsFourSet(lst);
            if (isOk5)
                break;
        }

        bool isOk6= false;
        for (int i = 1; i < MAX_ROW - 3; i++)
        {
            List<INDEX> lst = new List<INDEX>();
            for (int k = 0; k < MAX_COL - i; k++)
            {
                lst.Add(new INDEX(i+k, k));
            }
            isOk6 = IsFourSet(lst);
            if (isOk6)
                break;
        }
        isOk = isOk1 || isOk2 || isOk3 || isOk4 || isOk5 || isOk6;

        return isOk;
    }

    /// <summary>
    /// A window counts only when all four values are equal and not -1, so a run of empty cells is
    /// never a match.
    /// </summary>
    bool IsFourSet(List<INDEX> lst)
    {
        bool isTrue = false;
        for (int k = 0; k <= lst.Count - 4; k++)
        {
            isTrue =
                bitInfos[lst[k].i, lst[k].j] == bitInfos[lst[k + 1].i, lst[k + 1].j] &&
                bitInfos[lst[k + 1].i, lst[k + 1].j] == bitInfos[lst[k + 2].i, lst[k + 2].j] &&
                bitInfos[lst[k + 2].i, lst[k + 2].j] == bitInfos[lst[k + 3].i, lst[k + 3].j] && 
                bitInfos[lst[k].i,lst[k].j]>-1;
            if (isTrue)
                break;
        }
        return isTrue;
    }

    int RndInt(int start,int end)
    {
        return Random.Range(start, end);
    }

    /// <summary>
    /// Takes windows in random order. When all four level bits are filled and exactly one differs
    /// from the other three, that odd cell's bit in cellInfo is set to -1. The loop ends only once
    /// every window has been taken.
    /// </summary>
    void FindMatch()
    {
        List<List<INDEX>> fourSets= GetAllFours();
        while(fourSets.Count>0)
        {
            int rndInt = RndInt(0,fourSets.Count);
            List<INDEX> set = fourSets[rndInt];
            fourSets.RemoveAt(rndInt);
            int num0 = 0;
            int num1 = 0;
            for(int i=0;i<set.Count;i++)
            {
                if (cellInfo[set[i].i, set[i].j].bitInfo == 0)
                    num0++;
                else if (cellInfo[set[i].i, set[i].j].bitInfo == 1)
                    num1++;
            }
            if (num0 + num1 == 4)
            {
                int indexInt = -1;
                if(num0==1)
                {
                    indexInt = GetIndexByVal(set, 0);
                }    
                else if(num1==1)
                {
                    indexInt = GetIndexByVal(set, 1);
                }
                if(indexInt>-1)
                {
                    cellInfo[set[indexInt].i, set[indexInt].j].bitInfo = -1;
                }
            }
        }

        if (fourSets.Count == 0)
            Debug.Log("No more !!!");



    }

    /// <summary>
    /// Returns the position in lst of the first cell whose level bit equals val, or -1 when there
    /// is none.
    /// </summary>
    int GetIndexByVal(List<INDEX> lst,int val)
    {
        int indexInt = -1;
        for(int i=0;i<lst.Count;i++)
        {
            if(cellInfo[lst[i].i,lst[i].j].bitInfo==val)
            {
                indexInt = i;
                break;
            }
        }
        return indexInt;
    }

    /// <summary>
    /// Ignored after a win, when touchAllowed is false, so a finished board cannot be reset during
    /// the success delay.
    /// </summary>
    public void BtnReplayClick()
    {
        Common.ClickSound();
        if(touchAllowed)
        {
            Clear();
        }    
    }

    /// <summary>
    /// Returns the board to the level's starting state: all backgrounds unmarked, player sprites
    /// destroyed and hidden cells emptied. The given cells' sprites are not touched.
    /// </summary>
    void Clear()
    {
        fourMatches.Clear();
        for (int i = 0; i < MAX_ROW; i++)
        {
            for (int j = 0; j < MAX_COL; j++)
            {
                bgInstArr[i, j].GetComponent<SpriteRenderer>().color = bgColor;
                if (!cellInfo[i, j].isVisible)
                {
                    if(bitInstArr[i, j] != null)
                    {
                        Destroy(bitInstArr[i, j]);
                    }    
                    bitInfos[i, j] = -1;
                }
                else
                {
                    bitInfos[i, j] = cellInfo[i, j].bitInfo;
                }
            }
        }
    }

    /// <summary>
    /// The level advances only after the delay. It wraps with modulo, so finishing level 199 saves
    /// 0.
    /// </summary>
    IEnumerator GameSuccess(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        int currLevel = Common.GetInt(Common.KEY_LEVEL);
        currLevel = (currLevel + 1) % Common.MAX_LEVEL;
        Common.SetInt(Common.KEY_LEVEL, currLevel);
        canvasSS.SetActive(true);

        StartCoroutine(ShowAds(0.08f));
    }

    void UpdateText(Text txt, string _txtStr)
    {
        txt.text = _txtStr;
    }

    public void BtnInstructClick()
    {
        Common.ClickSound();
        Common.HideBanner();
        canvasInstruct.SetActive(true);
    }

    /// <summary>
    /// Shows the interstitial loaded in Start and hides the banner.
    /// </summary>
    IEnumerator ShowAds(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        Common.ShowAds();
        Common.HideBanner();
    }

    /// <summary>
    /// Reloads the scene, and GetInfo reads the level already advanced by GameSuccess.
    /// </summary>
    public void BtnNextClick()
    {
        Common.ClickSound();
        SceneManager.LoadScene("GameScene");
    }

    /// <summary>
    /// Undoes GameSuccess's advance, clamped at 0, then reloads the same level.
    /// </summary>
    public void BtnReplaySSClick()
    {
        Common.ClickSound();
        int level = Common.GetInt(Common.KEY_LEVEL);
        level--;
        if (level < 0)
            level = 0;
        Common.SetInt(Common.KEY_LEVEL, level);
        SceneManager.LoadScene("GameScene");
    }

    public void BtnRateClick()
    {
        Common.ClickSound();
        Common.Rate();
    }

    /// <summary>
    /// Closes the instructions and shows the banner that Start held back on the first play.
    /// </summary>
    public void BtnOkClick()
    {
        Common.ClickSound();
        canvasInstruct.SetActive(false);
        Common.ShowBanner();
    }

}
