using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Owns the 5x5 storage grid, spawns items, clears lines of three, and keeps the clock, score and
/// end conditions.
/// </summary>
public class GameController : MonoBehaviour
{
    public static GameController instance;                      // store the object
    public float speed = 120f;                                  // item speed
    public float fireRate = 2f;                                 // time between two generations
    private float nextFire;                                     // next time to generate
    public byte[][] randomColor = new byte[][] {                // store possible colors
                                new byte[]{255,   0,   0,  255},
                                new byte[]{0,   255,   0,  255},
                                new byte[]{0,     0, 255,  255},
                                new byte[]{128, 128, 128,  255}};
    public GameObject[] checkPoints = new GameObject[5];        // store the check objects
    public int greyNum = 0;                                     // amount of grey item
    /// <summary>
    /// Values: 0 empty, 1 red, 2 green, 3 blue, 4 grey (rank is colour index + 1). The grid is
    /// indexed [column, row].
    /// </summary>
    public int[,] ranks = new int[5, 6];                        // store the 2D map data
    /// <summary>
    /// Count of stored items per column; a value of 6 or more ends the game, and the next stored
    /// item is placed at row rowCount - 1.
    /// </summary>
    public int[] rowCount = new int[5];                         // the current item row of each column
    public Item[,] allItems;                                    // store all existing items
    public List<Item> itemList;                                 // store item list
    public int lastColor = 0;                                   // store the color generated last time
    public GameObject fighter;                                  // fighter
    public bool overlay = false;                                // whether storage is full
    public bool shouldOver = false;                             // under double overlay condition, should over the game

    private int IPGNum = 0;                                     // IPG calculator
    private int redNum = 0;                                     // red item calculator
    private int greenNum = 0;                                   // green item calculator
    private int blueNum = 0;                                    // blue item calculator
    public int score = 0;                                       // score calculator
    public int DHNum = 0;                                       // debris hit calculator

    public Text DHtext;
    public Text IPGText;                                        // IPG text
    public Text redText;                                        // red item text
    public Text greenText;                                      // green item text
    public Text blueText;                                       // blue item text
    public Text scoreText;                                      // score text

    public Text timeText;                                       // time text
    public float timeSpend = 0;                                 // time spend
    private int hour;                                           // hour
    private int minute;                                         // minute
    private int second;                                         // second

    private bool isPaused = false;
    public GameObject gameoverPanel;
    public GameObject pausePanel;                               // show pause window
    public Text gameoverText;                                   // show gameover reason
    public Text rankText;                                       // for testing, show 2D map ranks

    /// <summary>
    /// Both singletons are set here, so Item.OnEnable and pool requests can rely on them existing
    /// before the first Update.
    /// </summary>
    void Awake() // may be a little earlier than each item's Start function, initialize collections and self
    {
        instance = this;
        allItems = new Item[5,6];
        this.itemList = new List<Item>();
    }

    
    void Start() // this script will be executed once after all other scripts' Awake function
    {
        Time.timeScale = 1;                                     // the scale is global, and a game over or pause leaves it 0
    }

    void Update()
    {
        startTime();        // calculate and show in hour:minute:second style

        InitGame();

        PauseResume();

        // Runs every frame, so at most one column match and one row match are cleared per frame,
        // and the rest wait for later frames.
        CheckFull();        // determine whether can eliminate the item

    }

    private void InitGame()
    {
        if (Time.time > nextFire)    // can generate an item
        {
            // Uses Time.time, which is scaled, so no item spawns while Time.timeScale is 0.
            nextFire = Time.time + fireRate;    // generate an item every fireRate seconds
            GameObject nextItem = ObjectPool.instance.GetGameObject("Item", transform);
            if (nextItem != null)
            {
                nextItem.SetActive(true);
                nextItem.transform.localPosition = new Vector2(0f, 0f); // generate at the top, the parent is Grid

                int index;
                // Repeats until the index differs from the previous one; with four colours this
                // ends quickly, but one colour alone would loop forever.
                while (true)    // randomly generate a color, should be different from last one
                {
                    index = UnityEngine.Random.Range(0, randomColor.Length);
                    if (index != lastColor)
                        break;
                }
                lastColor = index;  // remeber this color
                // Color32 takes 0-255 bytes; the implicit conversion to Color scales them to 0-1.
                Color c = new Color32(randomColor[index][0], randomColor[index][1], randomColor[index][2], randomColor[index][3]);     // Color32 type

                nextItem.GetComponent<SpriteRenderer>().color = c;  // set the color
                Item tempItem = nextItem.GetComponent<Item>();
                tempItem.currentColor = c;
                tempItem.rank = index + 1;  // set the item rank, the smaller, the better
                itemList.Add(tempItem);     // add it to the item list
                // Grey items become Debris, which the fighter can destroy and which never match,
                // because rank 4 is excluded from matching.
                if (index == 3)
                    nextItem.tag = "Debris";
            }
        }
    }

    public void CheckFull()
    {
        // Only stops time here; the clearing and UI updates below still run for this frame.
        if (IsGameover() == true)
            Time.timeScale = 0;

        bool IsColumnCorrect = CheckColumn();   // check column
        bool IsRowCorrect = CheckRow();         // check row

        // Bonus on top of the 10 points each clear already gives, so a column and a row cleared in
        // the same frame give 30.
        if (IsColumnCorrect && IsRowCorrect)    // add score if row&column are both correct
        {
            score += 10;
        }


        IPGText.text = IPGNum.ToString();
        redText.text = redNum.ToString();
        greenText.text = greenNum.ToString();
        blueText.text = blueNum.ToString();
        scoreText.text = score.ToString();
    }

    private bool CheckColumn()
    {
        for (int x = 0; x < 5; x++)
        {
            // y stops at 2 so y + 2 stays within the 5 rows.
            for (int y = 0; y < 3; y++)
            {
                // The hasArrived checks keep items that are still falling from being matched
                // against the rows they will later reach.
                if (ranks[x, y] == ranks[x, y + 1] && ranks[x, y + 1] == ranks[x, y + 2] && ranks[x, y] != 0 && ranks[x, y] != 4
                    && allItems[x, y] != null && allItems[x, y + 1] != null && allItems[x, y + 2] != null           // item must exist
                    && allItems[x,y].hasArrived && allItems[x,y+1].hasArrived && allItems[x,y+2].hasArrived)        // item should have arrived its destination           
                {   // check whether can eliminate
                    Debug.Log("Delete");

                    if (ranks[x, y] == 1)
                        redNum++;
                    else if (ranks[x, y] == 2)
                        greenNum++;
                    else if (ranks[x, y] == 3)
                        blueNum++;

                    IPGNum++;

                    Destroy(allItems[x, y].gameObject);         // delete
                    Destroy(allItems[x, y + 1].gameObject);     // delete
                    Destroy(allItems[x, y + 2].gameObject);     // delete

                    ranks[x, y] = 0;                            // update data structure
                    ranks[x, y + 1] = 0;                        // update data structure
                    ranks[x, y + 2] = 0;                        // update data structure
                    allItems[x, y] = null;                      // the destroyed items leave the grid now, not at the frame's end
                    allItems[x, y + 1] = null;
                    allItems[x, y + 2] = null;
                    // A vertical run of three takes three items from one column.
                    rowCount[x] -= 3;                           // update item row of the current column
                    // Rows are indexed from the bottom, so items above row y + 2 move down.
                    UpdateItemRow(x, y + 2, 3);                 // check all other items needed to be down

                    score += 10;    // add score
                    return true;
                }
            }
        }
        return false;
    }

    private bool CheckRow()
    {
        for (int y = 0; y < 5; y++)
        {
            // x stops at 2 so x + 2 stays within the 5 columns.
            for (int x = 0; x < 3; x++)
            {
                if (ranks[x, y] == ranks[x + 1, y] && ranks[x + 1, y] == ranks[x + 2, y] && ranks[x, y] != 0 && ranks[x, y] != 4
                    && allItems[x,y] != null && allItems[x+1,y] != null && allItems[x+2,y] != null          // item should exist
                    && allItems[x, y].hasArrived && allItems[x + 1, y].hasArrived && allItems[x + 2, y].hasArrived)     // item should have arrived its destination
                {   // check whether can eliminate
                    Debug.Log("Delete");

                    if (ranks[x, y] == 1)
                        redNum++;
                    else if (ranks[x, y] == 2)
                        greenNum++;
                    else if (ranks[x, y] == 3)
                        blueNum++;

                    IPGNum++;

                    Destroy(allItems[x, y].gameObject);     // delete
                    Destroy(allItems[x+1, y].gameObject);   // delete
                    Destroy(allItems[x+2, y].gameObject);   // delete

                    ranks[x, y] = 0;        // update data structure
                    ranks[x + 1, y] = 0;    // update data structure
                    ranks[x + 2, y] = 0;    // update data structure
                    // A horizontal run takes one item from each of the three columns.
                    rowCount[x]--;          // update item row of the current column
                    rowCount[x + 1]--;      // update item row of the current column
                    rowCount[x + 2]--;      // update item row of the current column
                    UpdateItemRow(x, y);    // check all other items needed to be down
                    UpdateItemRow(x+1, y);  // check all other items needed to be down
                    UpdateItemRow(x+2, y);  // check all other items needed to be down

                    score += 10;            // add score
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Lowers every item in the column above rowNum by drop rows: its rank and its allItems slot move
    /// to the new cell, and the cell it left is emptied in both.
    /// </summary>
    public void UpdateItemRow(int columnNum, int rowNum, int drop = 1)    // check all other items needed to be down
    {
        for(int i = allItems.GetLowerBound(0); i <= allItems.GetUpperBound(0); i++)     // row before loop
        {
            for (int j = allItems.GetLowerBound(1); j <= allItems.GetUpperBound(1); j++) // column before loop
            {
                Item tempItem = allItems[i, j];
                if (tempItem != null)                           // there's an item
                {
                    if (tempItem.itemColumn == columnNum && tempItem.itemRow > rowNum)  // same column, and row should define after deletion
                    {
                        ranks[tempItem.itemColumn, tempItem.itemRow] = 0;               // empty the cell it left
                        allItems[tempItem.itemColumn, tempItem.itemRow] = null;
                        tempItem.itemRow -= drop;                                       // define the row
                        ranks[tempItem.itemColumn, tempItem.itemRow] = tempItem.rank;   // update data structure
                        allItems[tempItem.itemColumn, tempItem.itemRow] = tempItem;
                    }
                }
            }
        }
    }

    public void startTime() // transfer total 'seconds' to hour, minute, second
    {
        timeSpend += Time.deltaTime;
        // For example, 3725 seconds give hour 1, minute 2, second 5; only minutes and seconds are
        // shown, so the display passes 59:59 with the hour dropped.
        hour = (int)timeSpend / (60 * 60);  // hour
        minute = (int)((timeSpend - hour * 60 * 60) / 60);  // minute
        second = (int)(timeSpend - hour * 60 * 60 - minute * 60);   // second
        timeText.text = string.Format("{0:D2}:{1:D2}", minute, second);

    }

    /// <summary>
    /// Checks are in priority order: the win at 100 points comes first, then column overflow, then
    /// five grey items, then the fighter being crushed.
    /// </summary>
    public bool IsGameover()
    {
        if (score >= 100)
        {
            gameoverPanel.SetActive(true);  // show gameover window
            this.gameoverText.color = Color.yellow;
            gameoverText.text = "Congratulations! You Won!";
            Time.timeScale = 0;
            return true;
        }
        foreach (int num in rowCount)
        {
            if (num >= 6)            // amount of each column should not >= 6, unless exceeding rows
            {
                gameoverPanel.SetActive(true);  // show gameover window
                // This branch leaves gameoverText at whatever colour was set before.
                gameoverText.text = "Opps! Ionised particles are not successfully lined in the storage!";
                Time.timeScale = 0;
                return true;
            }
        }
        if (greyNum >= 5)
        {
            gameoverPanel.SetActive(true);  // show gameover window
            this.gameoverText.color = Color.black;
            gameoverText.text = "Opps! Debris are filled in the storage!";
            Time.timeScale = 0;
            return true;
        }
        if (shouldOver == true)
        {
            gameoverPanel.SetActive(true);  // show gameover window
            gameoverText.color = Color.red;
            gameoverText.text = "Opps! Space Fighter has been destroyed!";
            Time.timeScale = 0;
            return true;
        }

        return false;
    }

    private void PauseResume()
    {
        // GetKeyDown works while timeScale is 0, so space still resumes a paused game.
        if (Input.GetKeyDown("space") && isPaused == false) // press space to pause
        {
            isPaused = true;
            pausePanel.gameObject.SetActive(true);          // show pause window
            Time.timeScale = 0;

        }
        else if (Input.GetKeyDown("space") && isPaused == true)    // press space to resume
        {
            isPaused = false;
            pausePanel.gameObject.SetActive(false);         // close pause window
            Time.timeScale = 1;
        }
    }

    public void ResumeBtn() // press resume button
    {
        isPaused = false;
        pausePanel.gameObject.SetActive(false);             // close pause window
        Time.timeScale = 1;                                 // continue the game
    }

    public void RestartBtn()    // press restart button
    {
        // Build index 1 is expected to be the game scene and 0 the menu.
        SceneManager.LoadScene(1);                          // load the game scene
    }

    public void HomeBtn()       // press home button
    {
        SceneManager.LoadScene(0);
    }

    public void rankTest()      // for testing
    {
        string result = "";
        for(int i = 0; i < 5; i++)       // row before loop
        {
            for (int j = 0; j < 5; j++) // column before loop
            {
                result += ranks[i, j].ToString();
            }
            result += "\r\n";
        }
        
        rankText.text = result;
    }



}
