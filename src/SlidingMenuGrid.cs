/*
 * Lays out the item objects as children in pages of cols by rows cells, then lets a drag along one
 * axis slide the whole grid between pages and snaps it onto the chosen page. Initialize must run
 * first: it records the starting local position, places the items, counts the pages and jumps to
 * the starting page. Update drives a state machine held in the state field. A press moves it from
 * Waiting to TrackingTouch; a release moves it to Focusing, either changing page after a drag or
 * firing the buttons under the pointer after a tap; once the grid reaches the page position it
 * returns to Waiting. Setting CurrentPage also starts Focusing, and the finish callback runs when
 * a change of page settles.
 */
using UnityEngine;

public class SlidingMenuGrid : MonoBehaviour
{
    public MenuState state;

    /// <summary>
    /// Runs when Focusing settles on a page that differs from iLastPage; set through
    /// FocusingFinishedCallback.
    /// </summary>
    System.Action focusingFinishedCallback;
        
    private Vector2 padding;
    private Vector2 pagePadding;
    
    /// <summary>
    /// Supplies the grid's coordinate on the axis it does not slide along, so paging leaves that
    /// coordinate where Initialize found it.
    /// </summary>
    private Vector2 menuOrigin;
    /// <summary>
    /// World pointer position at the press; the drag offset is measured from here, not from the
    /// previous frame.
    /// </summary>
    private Vector2 touchStart;
    
    private int iPageCount;
    private int iCurrentPage;
    /// <summary>
    /// Page at which the callback last ran; Initialize does not set it, so it begins at 0.
    /// </summary>
    private int iLastPage;

    private bool isMoving;
    
    private Vector2 lastMousePosition;
    private Vector2 currentMousePosition;
    
    /// <summary>
    /// Compared with lastMousePressed each frame to find the press frame and the release frame.
    /// </summary>
    private bool currentMousePressed;
    private bool lastMousePressed;
    
    /// <summary>
    /// Signed drag distance in world units along the sliding axis, kept until release to pick the
    /// direction.
    /// </summary>
    private float fMoveDelta;
    private float fMoveDeadZone;
    private float fAnimSpeed;

    private GameObject[] items;
    private int cols;
    private int rows;

    private bool isVertical;
    
    void Start()
    {

    }

    /// <summary>
    /// Resets the input and animation state, so calling it again also cancels any drag or animation
    /// in progress.
    /// </summary>
    public void Initialize(GameObject[] items, bool isVertical, int cols, int rows, Vector2 position, Vector2 padding, Vector2 pagePadding, int currentPage)
    {
        state = MenuState.MenuState_Waiting;

        this.padding = padding;
        this.pagePadding = pagePadding;

        // Captured before the jump to the page position below, which would otherwise overwrite it.
        menuOrigin = gameObject.transform.localPosition;
        touchStart = Vector2.zero;

        iPageCount = 0;
        iCurrentPage = currentPage;
        isMoving = false;
        
        lastMousePosition = Vector2.zero;
        currentMousePosition = Vector2.zero;

        currentMousePressed = false;
        lastMousePressed = false;

        fMoveDelta = 0;
        fMoveDeadZone = 0.25f;
        fAnimSpeed = 50;

        this.items = items;
        this.cols = cols;
        this.rows = rows;

        this.isVertical = isVertical;

        // The build also sets iPageCount, which was reset to 0 above.
        if (isVertical)
        {
            BuildGridVertical();
        }
        else
        {
            BuildGridHorizontal();
        }

        // Places the grid on the start page at once, without the Focusing animation.
        transform.localPosition = GetPositionOfCurrentPage();
    }

    /// <summary>
    /// Fills each row across the columns, then the next row down; each full page shifts later items
    /// by pagePadding.x. With cols 3 and padding.x 2, columns sit at x -2, 0 and 2; with rows 2 and
    /// padding.y 1, row 0 sits at y 0 and row 1 at y -1.
    /// </summary>
    void BuildGridVertical()
    {
        int col = 0;
        int row = 0;
        for (int i = 0; i < items.Length; ++i)
        {
            items[i].transform.parent = gameObject.transform;
            items[i].transform.localPosition = new Vector3(((iPageCount * pagePadding.x) + ((col - (int)(cols*0.5f)) * padding.x)), ((rows-(row+1)-(rows*0.5f)) * padding.y));
            items[i].layer = 8;
            
            col++;
            if (col == cols)
            {
                col = 0;
                row++;

                if (row == rows)
                {
                    iPageCount++;
                    col = 0;
                    row = 0;
                }
            }
        }

        // A partly filled last page still counts: 7 items in 3 by 2 pages give one full page plus
        // one, so iPageCount is 2. No items give 0.
        if (col > 0 || row > 0)
        {
            iPageCount++;
        }
    }

    /// <summary>
    /// Fills each column up the rows, then the next column; pages are offset along y by
    /// pagePadding.y, and row 0 gets the lowest y when padding.y is positive.
    /// </summary>
    void BuildGridHorizontal()
    {
        int col = 0;
        int row = 0;
        for (int i = 0; i < items.Length; ++i)
        {
            items[i].transform.parent = gameObject.transform;
            items[i].transform.localPosition = new Vector3(((col - (int)(cols * 0.5f)) * padding.x), (iPageCount * pagePadding.y) + ((row - (int)(rows * 0.5f)) * padding.y));
            items[i].layer = 8;

            row++;
            if (row == rows)
            {
                row = 0;
                col++;

                if (col == cols)
                {
                    iPageCount++;
                    col = 0;
                    row = 0;
                }
            }
        }

        if (row > 0 || col > 0)
        {
            iPageCount++;
        }
    }

    /// <summary>
    /// Uses the main camera's local z as the depth, then drops z.
    /// </summary>
    Vector2 GetMousePosition()
    {
        Vector3 worldPosition = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, Camera.main.transform.localPosition.z));
        return new Vector2(worldPosition.x, worldPosition.y);
    }

    /// <summary>
    /// Uses a fixed depth of 10 and calls DoAction on the ButtonScript of every 2D collider under
    /// the point.
    /// </summary>
    void CheckButtonPressed()
    {
        Vector3 screenPosition = Input.mousePosition;
        screenPosition.z = 10;


        Vector2 mousePosition = Camera.main.ScreenToWorldPoint(screenPosition);
        Collider2D[] hitColliders = Physics2D.OverlapPointAll(mousePosition);

        if (hitColliders.Length > 0)
        {
            foreach (Collider2D col in hitColliders)
            {
                col.gameObject.GetComponent<ButtonScript>().DoAction();
            }

            state = MenuState.MenuState_Focusing;
        }
    }

    void Update()
    {
        currentMousePosition = GetMousePosition();
        
        // Tracks the button through its down and up events, so a press is seen for every frame it
        // is held.
        if (currentMousePressed == false && Input.GetMouseButtonDown(0))
        {
            currentMousePressed = true;
        }
        else if (currentMousePressed == true && Input.GetMouseButtonUp(0))
        {
            currentMousePressed = false;
        }

        // Held over two frames with the pointer moved: a drag.
        if (currentMousePressed == true && lastMousePressed == true && currentMousePosition != lastMousePosition)
        {
            if (state == MenuState.MenuState_TrackingTouch)
            {
                if (isVertical)
                {
                    // In vertical mode pages lie side by side along x, so the drag is read along
                    // x.
                    fMoveDelta = currentMousePosition.x - touchStart.x;
                }
                else
                {
                    fMoveDelta = currentMousePosition.y - touchStart.y;
                }

                // Below the dead zone the grid stays put and isMoving stays false, so a small
                // wobble still counts as a tap.
                if (Mathf.Abs(fMoveDelta) > fMoveDeadZone)
                {
                    gameObject.transform.localPosition = GetPositionOfCurrentPageWithOffset(fMoveDelta);
                    isMoving = true;
                }
            }
        }
        else if (state != MenuState.MenuState_Focusing && currentMousePressed == true && lastMousePressed == false)
        {
            if (state != MenuState.MenuState_Waiting)
            {
                // Returning here also skips copying the current pointer state into the last fields
                // at the end of the frame.
                return;
            }

            touchStart = currentMousePosition;
            state = MenuState.MenuState_TrackingTouch;
        }
        else if (state == MenuState.MenuState_TrackingTouch && currentMousePressed == false && lastMousePressed == true)
        {
            if (isMoving == true)
            {
                if (iPageCount > 1 && Mathf.Abs(fMoveDelta) > fMoveDeadZone)
                {
                    // A negative delta moves to the next page if one exists; a positive one moves
                    // back unless on page 0. With 3 pages on page 1, a delta of -0.8 gives page 2;
                    // a second such drag leaves page 2.
                    bool further = fMoveDelta < 0;
                    if (further == true && iPageCount > iCurrentPage+1)
                    {
                        iCurrentPage++;
                    }
                    else if (further == false && iCurrentPage > 0)
                    {
                        iCurrentPage--;
                    }   
                }

                state = MenuState.MenuState_Focusing;
            }
            else
            {
                // A tap fires the buttons, and Focusing then settles the grid where it is.
                CheckButtonPressed();
                state = MenuState.MenuState_Focusing;
            }
        }

        // Steps the grid by fAnimSpeed times deltaTime per frame, about 0.83 units at 60 frames
        // per second, and snaps to the exact spot once it is within one step.
        if (state == MenuState.MenuState_Focusing)
        {
            Vector3 pagePosition = GetPositionOfCurrentPage();
            if (isVertical)
            {
                if (Mathf.Abs(gameObject.transform.localPosition.x - pagePosition.x) > fAnimSpeed * Time.deltaTime)
                {
                    if (gameObject.transform.localPosition.x > pagePosition.x)
                    {
                        gameObject.transform.localPosition = new Vector3(gameObject.transform.localPosition.x - fAnimSpeed * Time.deltaTime, gameObject.transform.localPosition.y, gameObject.transform.localPosition.z);
                    }
                    else
                    {
                        gameObject.transform.localPosition = new Vector3(gameObject.transform.localPosition.x + fAnimSpeed * Time.deltaTime, gameObject.transform.localPosition.y, gameObject.transform.localPosition.z);
                    }
                }
                else
                {
                    // iLastPage moves here even when no callback is set.
                    if (iCurrentPage != iLastPage)
                    {
                        if (focusingFinishedCallback != null)
                        {
                            focusingFinishedCallback();
                        }

                        iLastPage = iCurrentPage;
                    }


                    gameObject.transform.localPosition = pagePosition;
                    state = MenuState.MenuState_Waiting;
                    isMoving = false;
                }
            }
            else
            {
                if (Mathf.Abs(gameObject.transform.localPosition.y - pagePosition.y) > fAnimSpeed * Time.deltaTime)
                {
                    if (gameObject.transform.localPosition.y > pagePosition.y)
                    {
                        gameObject.transform.localPosition = new Vector3(gameObject.transform.localPosition.x, gameObject.transform.localPosition.y - fAnimSpeed * Time.deltaTime, gameObject.transform.localPosition.z);
                    }
                    else
                    {
                        gameObject.transform.localPosition = new Vector3(gameObject.transform.localPosition.x, gameObject.transform.localPosition.y + fAnimSpeed * Time.deltaTime, gameObject.transform.localPosition.z);
                    }
                }
                else
                {
                    // In this branch iLastPage moves only when a callback is set.
                    if (focusingFinishedCallback != null && iCurrentPage != iLastPage)
                    {
                        focusingFinishedCallback();
                        iLastPage = iCurrentPage;
                    }
                    
                    gameObject.transform.localPosition = pagePosition;
                    state = MenuState.MenuState_Waiting;
                    isMoving = false;
                }
            }
        }

        // Kept for the next frame's press, release and drag checks.
        lastMousePosition = currentMousePosition;
        lastMousePressed = currentMousePressed;
    }

    Vector2 GetPositionOfCurrentPage()
    {
        return GetPositionOfCurrentPageWithOffset(0);
    }

    /// <summary>
    /// The grid sits at minus the page times pagePadding plus the offset: page 2, pagePadding.x 20
    /// and offset -1.5 give x -41.5.
    /// </summary>
    Vector2 GetPositionOfCurrentPageWithOffset(float offset)
    {
        if (isVertical)
        {
            return new Vector2((-iCurrentPage * pagePadding.x) + offset, menuOrigin.y);
        }
        else
        {
            return new Vector2(menuOrigin.x, (-iCurrentPage * pagePadding.y) + offset);
        }
    }

    public bool IsMoving
    {
        get { return isMoving; }
    }

    public int CurrentPage
    {
        get { return iCurrentPage; }
        // Takes the value without a range check; Update then animates to it.
        set 
        {
            iCurrentPage = value;
            state = MenuState.MenuState_Focusing;
        }
    }

    internal GameObject[] Items
    {
        get { return items; }
    }

    internal System.Action FocusingFinishedCallback
    {
        set { focusingFinishedCallback = value; }
    }
}
