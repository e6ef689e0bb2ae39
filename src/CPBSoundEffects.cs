/*
 * Plays the game's sound effects, each from an assigned AudioSource, at the Skillz SFX volume
 * scaled per sound. It registers itself as the game manager's SFX in Awake, which must happen
 * before any CPBMove is created. Its volume lookup reads the manager's Skillz delegate, so that
 * delegate must be registered before any sound plays.
 */
using UnityEngine;

public class CPBSoundEffects : MonoBehaviour {


    public AudioSource boardStart;

    public AudioSource coundDown32;
    public AudioSource coundDown1;
    public AudioSource gameComplete;
    public AudioSource puzzleSkip;
    public AudioSource btnClick;
    public AudioSource hint;
    public AudioSource badMove;
    public AudioSource goodMove;
    public AudioSource move;
    public AudioSource capture;
    public AudioSource puzzleSuccess;


	void Awake()
	{
		Singleton<CPBGameManager>.Instance.SFX = this;

	}

	// Use this for initialization
	void Start () {


		
		Singleton<CPBGameManager>.Instance.skillzDelegate.inUinity();


	}

	// Update is called once per frame
	void Update () {

	}



    /// <summary>
    /// Returns full volume in the editor; elsewhere the level comes from
    /// SkillzCrossPlatform.getSFXVolume.
    /// </summary>
    float skillzSFXVolume()
    {
        if (Singleton<CPBGameManager>.Instance.skillzDelegate.inUinity())
        {
            return 1;
        }


        return SkillzCrossPlatform.getSFXVolume();
    }


    public void playGameComplete()
    {
        gameComplete.volume = skillzSFXVolume()*1f;
        gameComplete.Play();
    }

    public void playCountDown(int time)
    {
        // Counts above 1 use coundDown32 at 80% volume, exactly 1 uses coundDown1 at full volume,
        // and 0 or less plays nothing.
        if (time > 1)
        {
            coundDown32.volume = skillzSFXVolume()*.8f;
            coundDown32.Play();
        }
        else if (time == 1)
        {
            coundDown1.volume = skillzSFXVolume()*1f;
            coundDown1.Play();
        }
    }


    public void playBtnClick()
    {
        btnClick.volume = skillzSFXVolume()*1f;
        btnClick.Play();
    }


    public void playPuzzleSkip()
    {
        puzzleSkip.volume = skillzSFXVolume()*1f;
        puzzleSkip.Play();
    }

    public void playHint()
    {
        hint.volume = skillzSFXVolume()*1f;
        hint.Play();
    }

    public void playBoardStart()
    {
        boardStart.volume = skillzSFXVolume()*1f;
        boardStart.Play();
    }

    public void playBadMove()
    {
        badMove.volume = skillzSFXVolume() * 1f;
        badMove.Play();
    }
    public void playGoodMove()
    {
        // The good-move cue plays at a tenth of the Skillz level, for example 0.05 when that level
        // is 0.5.
        goodMove.volume = skillzSFXVolume()*0.1f;
        goodMove.Play();
    }
    public void playMove()
    {
        move.volume = skillzSFXVolume() * 0.8f;
        move.Play();
    }
    public void playCapture()
    {
        capture.volume = skillzSFXVolume() * 1f;
        capture.Play();
    }
    public void playPuzzleSuccess()
    {
        puzzleSuccess.volume = skillzSFXVolume() * 1f;
        puzzleSuccess.Play();
    }
}
