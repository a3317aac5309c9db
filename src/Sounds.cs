/*
 * Plays the game's four sound effects through AudioSources assigned in the editor, reached through
 * the static instance.
 */
using UnityEngine;

//-----------------------------------------------
//
//                    SOUNDS
//
//-----------------------------------------------
public class Sounds : MonoBehaviour {

    //public
    public static Sounds instance;

    //drag in editor
    public AudioSource bomb;
    public AudioSource line;
    public AudioSource pop;
    public AudioSource score;

	//init
	void Awake() {
		// Each Awake overwrites instance, so callers reach the most recently woken Sounds object.
		instance = this;
	}

    //play bomb
    public void playBomb() {
        bomb.Play();
    }

    //play line
    public void playLine() {
        line.Play();
    }

    //play scpre
    public void playScore() {
        score.Play();
    }

    //play pop
    public void playPop() {
        pop.Play();
    }

}
