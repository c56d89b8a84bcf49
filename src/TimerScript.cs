/*
 * Moves or fades its object with iTween and then hides or destroys it, as chosen by timerAction
 * when Awake runs. Awake records the start position, picks the end action and starts floating at
 * once if isFloating is set. FloatUp rises 1.25 units over 1 second while fading out over the last
 * 0.25 seconds, and on completion iTween calls ActionFinished by name. Restart slides the object 5
 * units left and later back, and never reaches the end action; Float and Restart both reset the
 * position first.
 */
using UnityEngine;
using System.Collections;

public class TimerScript : MonoBehaviour
{
    public float timer;
    public bool isFloating;    
    public TimerActionType timerAction;
    System.Action finishedAction;
    Vector3 startPosition;
	void Awake ()
	{
        startPosition = gameObject.transform.localPosition;
        
        // The action is picked only here, so setting TimerAction after Awake does not change it.
        switch (timerAction)
        {
            case TimerActionType.TIMERACTION_HIDE:
                finishedAction = TimerActionHide;
                break;
            case TimerActionType.TIMERACTION_DESTROY:
                finishedAction = TimerActionDestroy;
                break;
            default:
                finishedAction = TimerActionHide;
                break;
        }

        if (isFloating == true)
        {
            Float();
        }
	}

    public IEnumerator FloatUp()
    {
        // Stops the object's running tweens; the new ones start after a 0.01 second wait.
        iTween.Stop(gameObject);
        yield return new WaitForSeconds(0.01f);
        iTween.MoveBy(gameObject, iTween.Hash("y", 1.25f, "time", 1.0f, "easetype", iTween.EaseType.easeOutQuad, "onComplete", "ActionFinished", "onCompleteTarget", gameObject));
        iTween.FadeTo(gameObject, iTween.Hash("alpha", 0.0f, "time", 0.25f, "delay", 0.75f, "easetype", iTween.EaseType.easeOutQuad));
    }

    public IEnumerator SlideInOut(float time)
    {
        iTween.Stop(gameObject);
        yield return new WaitForSeconds(0.01f);
        iTween.MoveBy(gameObject, iTween.Hash("x", -5, "time", time));
        // The delay is time plus 2 seconds: with time 3 the object slides out over 0 to 3 seconds,
        // waits, then returns from 5 to 8 seconds.
        iTween.MoveBy(gameObject, iTween.Hash("x", 5, "time", time, "delay", (time+2.0f)));
    }

    void ActionFinished()
    {
        if (finishedAction != null)
        {
            finishedAction();
        }
    }

    public void Float()
    {
        gameObject.transform.localPosition = startPosition;
        StartCoroutine(FloatUp());
    }

    public void Restart()
    {
        gameObject.transform.localPosition = startPosition;
        StartCoroutine(SlideInOut(3.0f));
    }

    void TimerActionHide()
    {
        gameObject.SetActive(false);
    }

    void TimerActionDestroy()
    {
        Destroy(gameObject);
    }

    public TimerActionType TimerAction
    {
        set { timerAction = value; }
    }
}
