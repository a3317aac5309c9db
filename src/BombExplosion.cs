using UnityEngine;

public class BombExplosion : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }


    public void onMaximumSpread()
    {
        name = "BombExploded";
        Board.instance.checkBoardWithBomb(transform.parent.GetComponent<Bomb>().cell);
    }

    public void onAnimationFinished()
    {
        Destroy(transform.parent.gameObject);
    }
}
