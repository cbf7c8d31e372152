/*
 * Slides a UI cover horizontally to hide or reveal the stage, and tracks the result in a static
 * visibility that outlives scene loads. Each scene's cover starts where the last visibility left
 * it, and Start asks the cover that GameManager refers to to move. Static events announce the
 * start of a move and the finished hide or show.
 */
using UnityEngine;
using UnityEngine.UI;

public class StageCover : MonoBehaviour
{
    public enum StageVisibility
    {
        Hidden = 0,
        Shown = 1
    }

    [SerializeField] private Image image;
    [SerializeField] private RectTransform rectTransform;

    public float Speed = 10.0f;

    private bool doMove = false;
    private float movementTime = 0.0f;
    private float movementTimer = 0.0f;

    public static event System.Action WillMove;
    public static event System.Action StageHidden;
    public static event System.Action StageShown;

    public static StageVisibility StageCurrentVisibility
    {
        get;
        private set;
    }

    private void Reset()
    {
        image = GetComponent<Image>();
        rectTransform = image.GetComponent<RectTransform>();
    }

    private void Awake()
    {
        if (StageCurrentVisibility == StageVisibility.Hidden)
        {
            // A hidden stage means the cover sits at 0, over the stage; a shown stage means the
            // cover waits one width to the left.
            rectTransform.anchoredPosition = Vector2.zero;
        }
        else
        {
            rectTransform.anchoredPosition = new Vector2(-rectTransform.rect.width, rectTransform.anchoredPosition.y);
        }
    }

    private void Start()
    {
        GameManager.StageCover.Move();
    }

    public void Move()
    {
        doMove = true;
        // Duration is the width over the speed, so a cover 800 wide at Speed 400 takes 2 s.
        movementTime = rectTransform.rect.width / Speed;
        if (WillMove != null)
        {
            WillMove();
        }
    }

    private void Update()
    {
        if (doMove)
        {
            movementTimer += Time.deltaTime;
            if (movementTimer >= movementTime)
            {
                movementTimer = 0.0f;
                // The cover always moves right: revealing ends one width to the right and is
                // snapped back to the left start, while hiding ends exactly at 0.
                rectTransform.anchoredPosition = StageCurrentVisibility == StageVisibility.Shown ? Vector2.zero : new Vector2(-rectTransform.rect.width, rectTransform.anchoredPosition.y);
                if (StageCurrentVisibility == StageVisibility.Shown)
                {
                    StageCurrentVisibility = StageVisibility.Hidden;
                    if (StageHidden != null)
                    {
                        StageHidden();
                    }
                }
                else
                {
                    StageCurrentVisibility = StageVisibility.Shown;
                    if (StageShown != null)
                    {
                        StageShown();
                    }
                }
                doMove = false;
                return;
            }

            Vector2 position = rectTransform.anchoredPosition;
            position.x += Speed * Time.deltaTime;
            rectTransform.anchoredPosition = position;
        }
    }
}
