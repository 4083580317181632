/*
 * Counts how many items of each shape exist and draws them as a horizontal score bar of three
 * segments, Square, Circle and Triangle, laid end to end inside a background, each as wide as its
 * share of all items. AddNewItem and RemoveItem change the counts and relayout the bar through
 * InitialScoreCount. CompileRankings takes per-shape counts from a caller and fills an inner
 * "actual" bar inside each segment. It calls EndGame.endGame.End once every shape it was given is
 * full. It does nothing until InitialScoreCount has run at least once, since that is what sets
 * doneCompiling.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ItemTypes : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it holds the most recently awakened instance; other scripts reach the bar
    /// through it.
    /// </summary>
    public static ItemTypes itemTypes;

    [SerializeField] private RectTransform scoreImage_Square;
    [SerializeField] private RectTransform scoreImage_Circle;
    [SerializeField] private RectTransform scoreImage_Triangle;
    [SerializeField] private RectTransform scoreImage_BackGround;

    [SerializeField] private RectTransform scoreActualImage_Square;
    [SerializeField] private RectTransform scoreActualImage_Circle;
    [SerializeField] private RectTransform scoreActualImage_Triangle;

    [SerializeField] private RectTransform label_Square;
    [SerializeField] private RectTransform label_Circle;
    [SerializeField] private RectTransform label_Triangle;

    public string[] types;
    public Sprite[] sprites;

    public float buffer;

    public Image label_Image_Square;
    public Image label_Image_Circle;
    public Image label_Image_Triangle;

    Dictionary<string, int> totalItemDict;
    Dictionary<string, int> curItemDict;

    int totalItemNum;
    bool doneCompiling;



    private void Awake()
    {
        itemTypes = this;

        totalItemDict = new Dictionary<string, int>();
        curItemDict = new Dictionary<string, int>();
    }


    // Start is called before the first frame update
    void Start()
    {

    }

    public void AddNewItem(string newItem)
    {
        if(!totalItemDict.ContainsKey(newItem))
        {
            totalItemDict.Add(newItem, 1);
        }
        else
        {
            totalItemDict[newItem]++;
        }
        totalItemNum++;
        InitialScoreCount();
    }

    private void InitialScoreCount()
    {
        if(totalItemDict.ContainsKey("Square"))
        {
            // Share of all items, scaled to the background width minus buffer: 2 squares of 5
            // items, background 500 and buffer 20 give 0.4 * 480 = 192. Max(total, 1) keeps the
            // divisor at least 1 once removals bring the total to 0.
            float pct = (float)totalItemDict["Square"] / Mathf.Max(totalItemNum, 1);
            scoreImage_Square.sizeDelta = new Vector2(pct * (scoreImage_BackGround.sizeDelta.x - buffer), scoreImage_Square.sizeDelta.y);

            // The Circle segment starts where the Square segment ends; this is only updated when a
            // Square count exists.
            scoreImage_Circle.localPosition = new Vector2(scoreImage_Square.localPosition.x + scoreImage_Square.sizeDelta.x, scoreImage_Circle.localPosition.y);


            // Centres the label over the middle of its segment.
            label_Square.localPosition = new Vector2(scoreImage_Square.localPosition.x + scoreImage_Square.sizeDelta.x / 2, scoreImage_Square.localPosition.y);
            label_Image_Square.enabled = true;
        }

        if (totalItemDict.ContainsKey("Circle"))
        {
            float pct = (float)totalItemDict["Circle"] / Mathf.Max(totalItemNum, 1);
            scoreImage_Circle.sizeDelta = new Vector2(pct * (scoreImage_BackGround.sizeDelta.x - buffer), scoreImage_Circle.sizeDelta.y);

            label_Circle.localPosition = new Vector2(scoreImage_Circle.localPosition.x + scoreImage_Circle.sizeDelta.x / 2, scoreImage_Circle.localPosition.y);
            label_Image_Circle.enabled = true;
        }

        if (totalItemDict.ContainsKey("Triangle"))
        {
            float pct = (float)totalItemDict["Triangle"] / Mathf.Max(totalItemNum, 1);
            // Triangle is positioned after Circle's end before its own width is set, so it uses
            // Circle's width from this same pass.
            scoreImage_Triangle.localPosition = new Vector2(scoreImage_Circle.localPosition.x + scoreImage_Circle.sizeDelta.x, scoreImage_Triangle.localPosition.y);
            scoreImage_Triangle.sizeDelta = new Vector2(pct * (scoreImage_BackGround.sizeDelta.x - buffer), scoreImage_Triangle.sizeDelta.y);

            label_Triangle.localPosition = new Vector2(scoreImage_Triangle.localPosition.x + scoreImage_Triangle.sizeDelta.x / 2, scoreImage_Triangle.localPosition.y);

            label_Image_Triangle.enabled = true;
        }
        // Unlocks CompileRankings.
        doneCompiling = true;
    }

    public void CompileRankings(Dictionary<string, int> incoming)
    {
        if(!doneCompiling)
        {
            return;
        }
        // Copies the caller's entries so later changes to incoming don't affect this pass.
        curItemDict = new Dictionary<string, int>(incoming);
        float squarePct = 0;
        float circlePct = 0;
        float trianglePct = 0;
        foreach(KeyValuePair<string,int> kvp in curItemDict)
        {
            if (kvp.Key == "Square")
            {
                // Fraction of this shape's total reported in: 3 of 4 gives 0.75, and the inner bar
                // becomes 75% of the segment. A key that was never added through AddNewItem throws
                // KeyNotFoundException.
                squarePct = (float)kvp.Value / totalItemDict[kvp.Key];
                scoreActualImage_Square.sizeDelta = new Vector2(scoreImage_Square.sizeDelta.x * squarePct, scoreActualImage_Square.sizeDelta.y);
            }
            if (kvp.Key == "Circle")
            {
                circlePct = (float)kvp.Value / totalItemDict[kvp.Key];
                scoreActualImage_Circle.sizeDelta = new Vector2(scoreImage_Circle.sizeDelta.x * circlePct, scoreActualImage_Circle.sizeDelta.y);
            }
            if (kvp.Key == "Triangle")
            {
                trianglePct = (float)kvp.Value / totalItemDict[kvp.Key];
                scoreActualImage_Triangle.sizeDelta = new Vector2(scoreImage_Triangle.sizeDelta.x * trianglePct, scoreActualImage_Triangle.sizeDelta.y);
            }


        }

        // A shape missing from incoming is not checked, so an empty dictionary ends the game at
        // once. A shape that is present must be exactly 1, e.g. 4 / 4.
        if(curItemDict.ContainsKey("Square") && squarePct != 1)
        {
            return;
        }
        else if(curItemDict.ContainsKey("Circle") && circlePct != 1)
        {
            return;
        }
        else if (curItemDict.ContainsKey("Triangle") && trianglePct != 1)
        {
            return;
        }
        EndGame.endGame.End();
    }

    IEnumerator WaitToCompile()
    {
        yield return new WaitForSeconds(3);
        InitialScoreCount();

    }

    public void RemoveItem(string removedItem)
    {

        // Indexes without checking, so removing a type never added throws KeyNotFoundException.
        totalItemDict[removedItem]--;
        totalItemNum--;
        InitialScoreCount();
    }
}
