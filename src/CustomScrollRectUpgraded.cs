/*
 * Turns a horizontal ScrollRect into a paged carousel. Awake builds one normalized snap position
 * per player. Update starts a drag only when a single touch lands on a collider in scrollMask, and
 * it tracks the drag direction from the start point. On release, CheckPositionAndMove picks a
 * target page, and Update then eases the scroll position toward it while manual scrolling is
 * turned off. A row of dot images shows the current page, and on the pencil screen the menu is
 * told which page was chosen.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CustomScrollRectUpgraded : MonoBehaviour
{
    public ScrollRect SR;
    /// <summary>
    /// Filled in Awake, so any entries set in the Inspector are kept ahead of the computed ones.
    /// </summary>
    [SerializeField] List<float> positions = new List<float>();
    float moveTowardsPos;
    [SerializeField] float movingSpeed;
    [SerializeField] List<Image> Dots = new List<Image>();
    [SerializeField] float gap = 0.07705479f;
    [SerializeField] float buffer = 0.00091f;
    [SerializeField] int totalPlayers;
    [SerializeField] MenuUpgraded menuReference;


    public bool isMoving = false;
    public bool touched = false;
    int pointerID;
    public Vector2 origin;
    Vector2 direction;
    public bool isPencilSelectionScreen;

    public float check;
    /// <summary>
    /// Index of the page currently shown. It must stay below both totalPlayers and Dots.Count.
    /// </summary>
    int lastOccurance;
    [SerializeField] LayerMask scrollMask;

    void Awake()
    {
        // Page 0 sits at 0, and page i sits at gap*i + buffer. With the default values, page 1
        // sits at 0.07796479.
        for(int i=0;i< totalPlayers;i++)
        {
            if(i==0)
            {
                positions.Add(0f);
            }
            else
            {
                float pos = gap * i  + buffer;
                positions.Add(pos);
            }
        }
        direction = Vector2.zero;
        Input.multiTouchEnabled = false;

    }

    /// <summary>
    /// Awake has already built positions by the time this runs. The starting page comes from
    /// whichever last index the menu keeps for this screen.
    /// </summary>
    private void OnEnable()
    {
        if (isPencilSelectionScreen)
            SetInitialPosition(menuReference.playerSkinLastOcuurance);
        else
            SetInitialPosition(menuReference.checkPointLastOcuurance);
    }

    public void SetInitialPosition(int pencilNumber)        
    {
        SR.horizontalNormalizedPosition = positions[pencilNumber];
        lastOccurance = pencilNumber;
        for (int i = 0; i < Dots.Count; i++)
        {
            Dots[i].color = Utility.SetOnlyAlpha(Dots[i].color, 0.4f);
            Dots[i].GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
        }
        Dots[lastOccurance].color = Utility.SetOnlyAlpha(Dots[lastOccurance].color, 1f);
        Dots[lastOccurance].GetComponent<RectTransform>().localScale = new Vector3(1.2f, 1.2f, 1.2f);
    }



    /// <summary>
    /// Finds the snap point nearest the released scroll position. The search starts from a distance
    /// of 1, and on a tie the lower index wins. If the nearest point is still the current page, the
    /// drag is treated as a swipe and moves one page. A zero or leftward direction.x goes forward,
    /// so a tap with no movement also advances; a rightward one goes back. No move happens at
    /// either end of the list.
    /// </summary>
    void CheckPositionAndMove()
    {
        float distance = 1f;
        int occurance = 0;
        for (int i = 0; i < totalPlayers; i++)
        {
            float distanceTemp = Mathf.Abs(SR.horizontalNormalizedPosition - positions[i]);

            if (distanceTemp < distance)
            {
                distance = distanceTemp;
                occurance = i;
            }
        }
        // For example, with lastOccurance 1, a release near 0.08 and direction.x = -1, the target
        // becomes page 2.
        if (occurance == lastOccurance)
        {
            if (direction.x <= 0f && lastOccurance < totalPlayers-1)
            {
                moveTowardsPos = positions[lastOccurance + 1];
                isMoving = true;
                lastOccurance += 1;
            }
            else if (direction.x > 0f && lastOccurance > 0)
            {
                moveTowardsPos = positions[lastOccurance - 1];
                isMoving = true;
                lastOccurance -= 1;
            }
        }
        else
        {
            moveTowardsPos = positions[occurance];
            lastOccurance = occurance;
            isMoving = true;
        }

        for (int i = 0; i < Dots.Count; i++)
        {
            Dots[i].color = new Color(Dots[i].color.r, Dots[i].color.g, Dots[i].color.b, 0.4f);
            Dots[i].GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
        }
        Dots[lastOccurance].color = new Color(Dots[lastOccurance].color.r, Dots[lastOccurance].color.g, Dots[lastOccurance].color.b, 1f);
        Dots[lastOccurance].GetComponent<RectTransform>().localScale = new Vector3(1.2f, 1.2f, 1.2f);

        if (isPencilSelectionScreen)
        {
            menuReference.SwitchPencilAnimation(lastOccurance);
        }
        // Reset so that a later release with no new drag starts from a zero direction.
        direction = Vector2.zero;
        

    }
    // Update is called once per frame
    void Update()
    {
        check = SR.horizontalNormalizedPosition;
        // Keeps the target inside the range a ScrollRect accepts.
        moveTowardsPos = Mathf.Clamp(moveTowardsPos, 0f, 1f);
        if (isMoving)
        {

            // Manual scrolling stays off during the animation, so the user cannot fight it. It is
            // turned back on only when a new touch begins.
            SR.horizontal = false;

            SR.horizontalNormalizedPosition 
                = Mathf.MoveTowards(SR.horizontalNormalizedPosition, moveTowardsPos, movingSpeed* Time.deltaTime);
            // The animation ends, and the swipe sound plays, once Utility.Approximation reports
            // the position within 0.0001 of the target.
            if (Utility.Approximation(SR.horizontalNormalizedPosition, moveTowardsPos, 0.0001f))
            {
                MonoSingleton<AudioManagerUpgraded>.Instance.PlaySwipeSound();
                isMoving = false;
            }
        }

        Ray touchRay = Camera.main.ScreenPointToRay(Input.mousePosition);
        // A drag begins only with exactly one touch, no animation running, a hit on scrollMask
        // within 1000 units, and a press on this frame.
        if (Input.touchCount == 1 && !isMoving && Physics.Raycast(touchRay, 1000, scrollMask) && Input.GetMouseButtonDown(0)
            && !touched)
        {
            origin = (Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition);
            SR.horizontal = true;
            touched = true;
        }
        // A second finger freezes manual scrolling, but the release still snaps to a page.
        if (Input.touchCount > 1 && touched)
        {
            SR.horizontal = false;
        }

        if (touched)
        {
            if (Input.GetMouseButton(0))
            {
                
                Vector2 currentPos = (Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition);
                // Only the sign of direction.x is used later to choose the swipe direction.
                direction = (currentPos - origin).normalized;
            }
            if (Input.GetMouseButtonUp(0))
            {

                CheckPositionAndMove();
                touched = false;

            }
        }
    }
}
