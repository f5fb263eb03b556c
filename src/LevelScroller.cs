/*
 * Slides a row of UI pages with LeanTween when the user steps left or right. LeftMove and
 * RightMove change CurrentIndex within its bounds, then pass every page to Scroller. Scroller
 * places each page by its offset from CurrentIndex: pages before the index move to MoveOut, and
 * the rest move to the MoveLeft slot for their offset.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelScroller : MonoBehaviour
{
    public RectTransform[] ContentList;
    public Vector3[] MoveLeft;
    public Vector3[] MoveRight;
    public Vector3 MoveOut;
    public Vector3 Scale1, scale2, scale3;
    public int CurrentIndex;
    public int PageChangeTime = 1;

    void Start() { }

    /// <summary>
    /// Example: with CurrentIndex 1, page 0 has offset -1 and moves out, while page 3 has offset 2,
    /// moves to MoveLeft[2] and scales to scale3. Offsets of 3 or more move without scaling.
    /// MoveLeft needs one entry per page, because offsets reach ContentList.Length - 1 when
    /// CurrentIndex is 0.
    /// </summary>
    private void Scroller(RectTransform transform, int index)
    {
        if (index - CurrentIndex < 0)
        {
            LeanTween.move(transform, MoveOut, .25f);
        }

        else if (index - CurrentIndex >= 0 && index - CurrentIndex < ContentList.Length)
        {
            LeanTween.move(transform, MoveLeft[index - CurrentIndex], .25f);
            if (index - CurrentIndex == 0)
                ScaleRect(transform, Scale1);

            else if (index - CurrentIndex == 1)
                ScaleRect(transform, scale2);

            else if (index - CurrentIndex == 2)
                ScaleRect(transform, scale3);




        }
    }
    public void RightMove()
    {

        // Stops CurrentIndex at 0. Every page is still re-tweened, even when the index did not
        // change.
        if (CurrentIndex > 0)
        {
            CurrentIndex--;
            Debug.Log("Right = " + CurrentIndex);
        }

        for (int i = ContentList.Length - 1; i >= 0; i--)
        {
            Scroller(ContentList[i], i);
        }

    }
    public void LeftMove()
    {
        // CurrentIndex stops at Length - 2, so with 5 pages it stops at 3 and at least two pages
        // stay in view.
        if (CurrentIndex < ContentList.Length - 2)
        {
            CurrentIndex++;
            Debug.Log("Left = " + CurrentIndex);

        }
        for (int i = 0; i < ContentList.Length; i++)
        {
            Scroller(ContentList[i], i);
        }
    }

    void ScaleRect(RectTransform transform, Vector3 scaleVector)
    {
        LeanTween.scale(transform, scaleVector, .15f);
    }


    void Update() { }
}
