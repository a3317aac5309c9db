/*
 * Runs the in-game HUD: the score and high score labels, a stored star balance, and skip and flip
 * counts that start at 3 and cost stars once used up. Each button handler first passes a tutorial
 * gate, then either uses a free count or spends stars through a DOTween star animation whose
 * callbacks lower the balance and turn the buttons back on. addScore records the first leaderboard
 * score the player passes, saves a new high score and reports it. checkGameEnd either ends the
 * game, offering one revive while online, or saves it. Other code reaches the object through the
 * static instance set in Awake, and init resets a round.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


public class GameMenu : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so it holds whichever GameMenu woke last.
    /// </summary>
    public static GameMenu instance;

    public RectTransform cupRect;

    public RectTransform ownedStarsRect;

    public Text hiScoreText;

    public Text scoreText;

    /// <summary>
    /// The first read creates the stored key with 30 stars. The setter saves the value and
    /// refreshes both star labels, and every star spent goes through it one at a time.
    /// </summary>
    public int owenedStars
    {
        get
        {
            if (!SecuredPlayerPrefs.HasKey("owenedStars"))
                SecuredPlayerPrefs.SetInt("owenedStars", 30);
            return SecuredPlayerPrefs.GetInt("owenedStars");
        }
        set
        {
            SecuredPlayerPrefs.SetInt("owenedStars", value);
            starsGameText.text = value.ToString();
            starsMenuText.text = value.ToString();
        }
    }

    public Text skipText;

    public GameObject skipCountStarIcon;

    private int m_skipCount = 3;

    /// <summary>
    /// When the count drops to 0 or below, the setter shows the star icon to signal that the next
    /// skip costs stars. It does not update skipText, so callers set that label themselves.
    /// </summary>
    public int skipCount
    {
        get
        {
            return m_skipCount;
        }
        set
        {
            m_skipCount = value;
            if (m_skipCount > 0)
                skipCountStarIcon.SetActive(false);
            else
                skipCountStarIcon.SetActive(true);
        }
    }

    public Text flipText;

    public GameObject flipCountStarIcon;

    private int m_flipCount = 3;

    /// <summary>
    /// Works like skipCount: the star icon shows once no free flips are left, and flipText is left
    /// to callers.
    /// </summary>
    public int flipCount
    {
        get
        {
            return m_flipCount;
        }
        set
        {
            m_flipCount = value;
            if (m_flipCount > 0)
                flipCountStarIcon.SetActive(false);
            else
                flipCountStarIcon.SetActive(true);
        }
    }

    public int score;

    public Text starsGameText;

    public Text starsMenuText;

    RectTransform menuRect;

    public RectTransform blockRect;

    public RectTransform blockBgrRect;

    public Button btBombRect;

    public RectTransform btSkipRect;

    public RectTransform btFlipRect;

    public RectTransform btPauseRect;

    public RectTransform starEffectPrefab;

    private bool m_canUseButtons = true;

    /// <summary>
    /// Turns the bomb, skip and flip buttons on or off together; the pause button is not affected.
    /// </summary>
    public bool canUseButtons
    {
        get
        {
            return m_canUseButtons;
        }
        set
        {
            m_canUseButtons = value;
            btBombRect.interactable = m_canUseButtons;
            btSkipRect.GetComponent<Button>().interactable = m_canUseButtons;
            btFlipRect.GetComponent<Button>().interactable = m_canUseButtons;
        }
    }

    public bool gameHasEnded = false;

    public Image cellsFgr;

    public int reviveCount; // If user watches revive video to ad, evertyhing is OK and he can continue playing

    /// <summary>
    /// Used as a count from the end of HomeMenu.leaderboardScores when addScore looks for the next
    /// score to pass.
    /// </summary>
    public int pocoState;

    /// <summary>
    /// A value of -1 means no leaderboard score has been recorded yet; addScore only records while
    /// it is -1.
    /// </summary>
    public int pocoScore = -1;

    public string pocoName = string.Empty;

    public string pocoFBid = string.Empty;

    public Texture2D pocoTexture; // Opponent to defeat

    public AudioSource clickSound;

    public AudioSource lineAppearSound;

    public AudioSource getBombSound;

    void Awake()
    {
        instance = this;
    }

    public void init()
    {
        score = 0;

        hiScoreText.text = SecuredPlayerPrefs.GetInt("myScore") + string.Empty;
        scoreText.text = "0";

        pocoState = 0;

        reviveCount = 0;

        // Set through the properties so the star icons update; the labels are set on the next
        // lines because the setters leave them alone.
        skipCount = 3;
        flipCount = 3;
        skipText.text = string.Empty + skipCount;
        flipText.text = string.Empty + flipCount;
        // Reading owenedStars here creates the stored balance of 30 if it does not exist yet.
        starsGameText.text = owenedStars.ToString();
        starsMenuText.text = owenedStars.ToString();

        canUseButtons = true;
    }

    public void addScore(int _scoreToAdd = 1, bool _sendToFB = false)
    {
        score += _scoreToAdd;

        if (HomeMenu.leaderboardScores != null)
        {
            if (pocoState < HomeMenu.leaderboardScores.Count)
            {
                // Example: with 5 leaderboard scores and pocoState 0, the index is 4, the last
                // entry. Once the score beats it, the same index is read from
                // FBUtils.instance.friendsScores, so the two lists are treated as parallel. After
                // that pocoScore is no longer -1, so this branch is not taken again.
                if (score > HomeMenu.leaderboardScores[HomeMenu.leaderboardScores.Count - pocoState - 1] && pocoScore == -1)
                {
                    pocoScore = HomeMenu.leaderboardScores[HomeMenu.leaderboardScores.Count - pocoState - 1];
                    pocoName = FBUtils.instance.friendsScores[HomeMenu.leaderboardScores.Count - pocoState - 1].username;
                    pocoFBid = FBUtils.instance.friendsScores[HomeMenu.leaderboardScores.Count - pocoState - 1].fbid;
                    pocoState++;
                }
            }
        }

        // A new high score is saved, shown and reported straight away, not only when the game
        // ends.
        if (score > SecuredPlayerPrefs.GetInt("myScore"))
        {
            SecuredPlayerPrefs.SetInt("myScore", score);
            hiScoreText.text = score + string.Empty;
            GameCenterManager.ReportScore(score);
        }

        // Animates the label to the new score over 0.2 seconds instead of setting it at once.
        scoreText.DOText(score + string.Empty, 0.2f).SetEase(Ease.Linear);

        // Sends the stored high score, not the current round's score.
        if (_sendToFB)
            FBUtils.instance.setScore(SecuredPlayerPrefs.GetInt("myScore")); // also update score on facebook
    }

    /// <summary>
    /// Updates the label as well, because the skipCount setter does not.
    /// </summary>
    public void addSkip(int _value)
    {
        skipCount += _value;
        skipText.text = string.Empty + skipCount;
    }

    public void addFlip(int _value)
    {
        flipCount += _value;
        flipText.text = string.Empty + flipCount;
    }

    public void onGetBombWithStarsClick()
    {
        // During the tutorial, the right action adds 10 stars first so the purchase below goes
        // through; any other action is ignored.
        if (Tutorial2.isActive)
        {
            if (Tutorial2.checkAction("bomb"))
            {
                owenedStars += 10;
                Tutorial2.nextSection();
            }
            else
            {
                return;
            }
        }
        // A bomb costs 10 stars; with fewer, the store opens instead.
        if (owenedStars < 10)
        {
            StoreDialog.show();
            return;
        }

        // Locks the buttons and the block until the grow-back tween finishes.
        canUseButtons = false;
        Block.interactable = false;

        // Shrinks the block almost to nothing, turns it into a bomb, then sends 10 stars flying
        // from the star counter.
        blockRect.DOScale(0.001f, 0.3f).OnComplete(() =>
        {
            Block.instance.generateBombAsBlock();
            lineAppearSound.Play();

            for (int a = 0; a < 10; a++)
            {
                // The star is created under ownedStarsRect so it starts at the counter, then moved
                // under pocoBase, where its anchored-position tween takes place.
                RectTransform star = Instantiate(starEffectPrefab, ownedStarsRect);
                star.SetParent(Block.instance.pocoBase);
                star.DOScale(3f, 0.8f).SetDelay(0.2f+0.1f*a);
                // Each star takes one star off the balance when it arrives, 10 in total. Starts
                // are 0.1 seconds apart, so the last star leaves at 0.9 seconds and arrives at
                // 1.2.
                star.DOAnchorPos(new Vector2(UnityEngine.Random.Range(-50f, 50f), UnityEngine.Random.Range(-30f, 30f)), 0.3f).SetDelay(0.1f * a).OnComplete(delegate () {
                    owenedStars -= 1;
                    star.GetComponent<Image>().DOFade(0f, 0.6f).OnComplete(() =>
                    {
                        Destroy(star.gameObject);
                    });
                });
            }

            // The 1.5 second delay comes after every star has landed; the buttons only turn back
            // on when this tween completes.
            blockRect.DOScale(1f, 1.2f).SetDelay(1.5f).SetEase(Ease.OutBack).OnComplete(() =>
            {
                Block.interactable = true;
                canUseButtons = true;
            });
        });
    }

    public void onSkipClicked()
    {
        if (Tutorial2.isActive)
        {
            if (Tutorial2.checkAction("skip"))
            {
                Tutorial2.nextSection();
            }
            else
            {
                return;
            }
        }

        if (skipCount > 0) // Usable skip exists
        {
            // If a piece is selected, patlat is called on it before the next piece is generated.
            if (Block.instance.selectedPoco != null)
                Block.instance.selectedPoco.patlat();
            // A free skip is only used up when generateNextRandom reports success.
            if (Block.instance.generateNextRandom(true)) // Success
            {
                skipCount--;
                clickSound.Play();
            }
        }
        else if (owenedStars < 3)
        {
            // With no free skips left and fewer than 3 stars, a paid skip cannot be afforded.
            StoreDialog.show();
        }
        else // There is no skip usable
        {
            if (Block.instance.selectedPoco != null)
                Block.instance.selectedPoco.patlat();
            if (Block.instance.generateNextRandom(true)) // Success
            {
                canUseButtons = false;
                // A paid skip costs 3 stars, one per animated star. Only the last star (a == 2)
                // turns the buttons back on, after its fade ends, roughly 1.1 seconds after the
                // click.
                for (int a = 0; a < 3; a++)
                {
                    RectTransform star = Instantiate(starEffectPrefab, ownedStarsRect);
                    star.SetParent(Block.instance.pocoBase);
                    star.DOScale(3f, 0.8f).SetDelay(0.2f + 0.1f * a);
                    if (a == 2)
                    {
                        star.DOAnchorPos(new Vector2(UnityEngine.Random.Range(-30f, 30f), UnityEngine.Random.Range(-30f, 30f)), 0.3f).SetDelay(0.1f * a).OnComplete(delegate () {
                            owenedStars -= 1;
                            star.GetComponent<Image>().DOFade(0f, 0.6f).OnComplete(() =>
                            {
                                canUseButtons = true;
                                Destroy(star.gameObject);
                            });
                        });
                    }
                    else
                    {
                        star.DOAnchorPos(new Vector2(UnityEngine.Random.Range(-30f, 30f), UnityEngine.Random.Range(-30f, 30f)), 0.3f).SetDelay(0.1f * a).OnComplete(delegate () {
                            owenedStars -= 1;
                            star.GetComponent<Image>().DOFade(0f, 0.6f).OnComplete(() =>
                            {
                                Destroy(star.gameObject);
                            });
                        });
                    }
                }

                clickSound.Play();
            }
        }

        // Runs on every path after the tutorial gate, including failed and store-opening ones.
        skipText.text = string.Empty + skipCount;
    }

    public void onFlipClicked()
    {
        if (Tutorial2.isActive)
        {
            if (Tutorial2.checkAction("rotate"))
            {
                Tutorial2.nextSection();
            }
            else
            {
                return;
            }
        }

        // A flip is refused while a piece is selected, even after the tutorial has already moved
        // on.
        if (Block.instance.selectedPoco != null)
            return;
        
        if (flipCount > 0) // Usable flip exists
        {
            // A free flip is only used up when rotateCurrent reports success.
            if (Block.instance.rotateCurrent()) // Success
            {
                flipCount--;
                clickSound.Play();
            }
        }
        else if (owenedStars < 1)
        {
            // A paid flip costs 1 star.
            StoreDialog.show();
        }
        else // There is no flip usable
        {
            if (Block.instance.rotateCurrent()) // Success
            {
                // The single star takes one star off when it arrives and turns the buttons back on
                // after its fade.
                canUseButtons = false;
                RectTransform star = Instantiate(starEffectPrefab, ownedStarsRect);
                star.SetParent(Block.instance.pocoBase);
                star.DOScale(3f, 0.8f).SetDelay(0.2f);
                star.DOAnchorPos(new Vector2(UnityEngine.Random.Range(-30f, 30f), UnityEngine.Random.Range(-30f, 30f)), 0.3f).SetDelay(0.1f).OnComplete(delegate () {
                    owenedStars -= 1;
                    star.GetComponent<Image>().DOFade(0f, 0.6f).OnComplete(() =>
                    {
                        canUseButtons = true;
                        Destroy(star.gameObject);
                    });
                });
                clickSound.Play();
            }
        }

        flipText.text = string.Empty + flipCount;
    }

    public void checkGameEnd()
    {
        // The game ends only when the board has no moves left, no object named fitil or
        // BombExplosion is in the scene and no line check is running; any other call saves the
        // game.
        if (Board.instance.checkNoWhereToGo() && GameObject.Find("fitil") == null && GameObject.Find("BombExplosion") == null && !Board.instance.isLineChecking)
        {
            instance.gameEnd();
        }
        else
        {
            SavedGame.save();
        }
    }

    public void gameEnd()
    {
        // One revive is offered, and only with a network connection. Choosing OK turns the current
        // block into a bomb, and because reviveCount goes up, the next end goes to game over.
        if (Application.internetReachability != NetworkReachability.NotReachable && reviveCount == 0)
        {
            ReviveDialog.show().onOkSelected(Block.instance.generateBombAsBlock);
            reviveCount++;
        }
        else
        {
            // If the revive dialog is still open, game over is not shown yet.
            if (GameObject.Find("ReviveDialog") != null) // ReviveDialog is shown (Outer click)
                return;

            GameOverDialog.show();
        }
    }

    public void onPauseClicked()
    {
        clickSound.Play();
        PauseMenu.show();
    }

    public void onRestartClicked()
    {
    }

    public void onStoreClicked()
    {
        StoreDialog.show();
    }

    public void onLeaderboardClicked()
    {
        
    }
}
