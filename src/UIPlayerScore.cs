/*
 * Shows one player's score, polls GameManager each frame and plays Animate whenever the score
 * changes.
 */
using UnityEngine;

public class UIPlayerScore : MonoBehaviour
{
    [SerializeField]
    protected int playerID;

    [SerializeField]
    protected TMPro.TextMeshProUGUI scoreText;

    [SerializeField]
    protected Animator animator;

    private int lastScore = int.MinValue;

    protected void Start()
    {
        // Hides panels beyond the chosen count: PlayersCount 3 hides ID 3, and while PlayersCount
        // is still -1 every panel hides.
        if (playerID >= GameManager.PlayersCount)
        {
            gameObject.SetActive(false);
            return;
        }
        // Seeding lastScore here keeps Update from animating the starting score.
        lastScore = GameManager.GetPlayerScore(playerID);
        scoreText.text = lastScore.ToString();
    }

    protected void Update()
    {
        int playerScore = GameManager.GetPlayerScore(playerID);
        if (lastScore != playerScore)
        {
            lastScore = playerScore;
            scoreText.text = playerScore.ToString();
            animator.SetTrigger("Animate");
        }
    }
}
