/*
 * Moves a 2D character toward targets and drives its Animator's walk and talk flags. A Walk
 * overload sets one target, either a named scene object, a world point or an offset, faces the
 * character toward it and clears the queue. Update then steps position and scale each frame, takes
 * further targets from the queue filled by WalkAddQueue, and clears the walk flags at the end. So
 * WalkAddQueue must be called after Walk. The talk methods start a clip once through
 * SoundEffectsController, keep its handle in soundHash and report whether it still plays. They are
 * meant to be polled until they return false, as TalkDelayedCor does.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
/// <summary>
/// Each name is passed through ToString to Animator.SetBool, so it must match an Animator bool
/// parameter.
/// </summary>
public enum WalkAnimType
{
    Walk,Run,WalkingWater
}
public class PlayerController : MonoBehaviour
{
    /// <summary>
    /// Characters of type other get a randomized animation speed. SceneElement never spawns the
    /// player type.
    /// </summary>
    public PlayerType playerType;
    /// <summary>
    /// Overwritten in Awake with the starting scale. Walk scale targets are taken relative to it.
    /// </summary>
    public Vector3 defaultPlayerSize;

    public Animator animPlayer;

    [HideInInspector]
    public float points;

	[HideInInspector]
	public Animator playerAnim;

    private WalkAnimType currentWalkAnimType;

    /// <summary>
    /// Set by SceneElement when it spawns this character. Nothing in this class clears it.
    /// </summary>
    public bool isBusy;
    private int playerScore;

    public static event OnAnimationEvent OnAnimationEnded;
    public delegate void OnAnimationEvent();

    private int wayHash;

    /// <summary>
    /// World units per second passed to MoveTowards.
    /// </summary>
    public float walkSpeed = 4.5f;
    private bool walkNow;
    private Vector2 targetPosition;
    private Vector2 targetPlayerSize;
    /// <summary>
    /// A queued waypoint. The position is captured when it is queued, so later moves of the named
    /// object do not affect it.
    /// </summary>
    private class WalkQueue
    {
        public Vector2 targetPosition;
        public string pointName;
    }
    private List<WalkQueue> list_WalkQueue = new List<WalkQueue>();
    /// <summary>
    /// Set only by the scale-taking Walk. Update changes scale by deltaTime divided by it, so over
    /// a 4 unit walk scale moves 0.25 per second. A zero value makes the step infinite, and scale
    /// jumps straight to its target.
    /// </summary>
    private float distanseForScale;
    void Awake()
    {
        playerAnim = GetComponent<Animator>();
        defaultPlayerSize = transform.localScale;

        animPlayer = GetComponent<Animator>();

        if (playerType == PlayerType.other)
        {
            animPlayer.speed = Random.RandomRange(0.6f, 1.5f);
            // Runs for the object's lifetime. It picks a new speed after waits of 3, 4 or 5
            // seconds, since the int overload of RandomRange excludes its maximum.
            StartCoroutine(ChangeAnimRandomSpeedOtherChars());
        }
    }

    IEnumerator ChangeAnimRandomSpeedOtherChars()
    {
        while (true)
        {
            animPlayer.speed = Random.RandomRange(0.6f, 1.5f);
            yield return new WaitForSeconds(Random.RandomRange(3, 6));
        }
    }

    // Update is called once per frame
    void Update()
    {
        // The flags are set again every frame while walking, so other code clearing them mid-walk
        // is overridden on the next frame.
        if (walkNow)
        {
            animPlayer.SetBool(currentWalkAnimType.ToString(), true);
            animPlayer.SetBool("Walking", true);
            animPlayer.SetBool("Walk", true);

            transform.position = Vector2.MoveTowards(transform.position
                                        , targetPosition
                                        , Time.deltaTime * walkSpeed);

            transform.localScale = Vector2.MoveTowards(transform.localScale
                                                      , targetPlayerSize
                                                      , Time.deltaTime / distanseForScale);

            // MoveTowards lands exactly on the target once the remaining distance is within one
            // step, so an exact zero is reached.
            if (Vector2.Distance(transform.position, targetPosition) == 0)
            {

                if (list_WalkQueue.Count > 0)
                {
                    // The queue is consumed first in, first out. The character turns toward each
                    // waypoint as it starts that leg.
                    targetPosition = list_WalkQueue[0].targetPosition;
                    AutoSetDirection(targetPosition);
                    list_WalkQueue.RemoveAt(0);
                }
                else
                {
                    walkNow = false;
                    animPlayer.SetBool(currentWalkAnimType.ToString(), false);
                    animPlayer.SetBool("Walking", false);
                    animPlayer.SetBool("Walk", false);
                }
            }

        }
    }

    public void Walk(string _pointName)
    {
        targetPlayerSize = defaultPlayerSize;

        // GameObject.Find finds only active objects, so the named point must exist and be active.
        targetPosition = GameObject.Find(_pointName).transform.position;
        AutoSetDirection(targetPosition);
        list_WalkQueue.Clear();
        walkNow = true;
    }

    public void Walk(string _pointName, float _targetScale)
    {
        // The scale is relative to the default size. A default of (1,1) with 0.8 walks toward
        // (0.8,0.8).
        targetPlayerSize = new Vector2(defaultPlayerSize.x * _targetScale
                                       , defaultPlayerSize.y * _targetScale);

        targetPosition = GameObject.Find(_pointName).transform.position;
        // The distance is measured before moving and sets how fast scale changes along the way.
        distanseForScale = Vector2.Distance(transform.position, targetPosition);
        AutoSetDirection(targetPosition);
        list_WalkQueue.Clear();
        walkNow = true;
    }

    public void Walk(Vector2 _targetPos)
    {
        targetPlayerSize = defaultPlayerSize;

        targetPosition = _targetPos;
        AutoSetDirection(targetPosition);
        list_WalkQueue.Clear();
        walkNow = true;
    }

    public void Walk(float _Xdistance)
    {
        targetPlayerSize = defaultPlayerSize;

        // Relative horizontal walk. A negative distance lands left of the character, and
        // AutoSetDirection turns it to face left.
        targetPosition = new Vector2(transform.position.x + _Xdistance, transform.position.y);
        AutoSetDirection(targetPosition);
        list_WalkQueue.Clear();
        walkNow = true;
    }

    public void Walk(float _Xdistance,float _Ydistance)
    {
        targetPlayerSize = defaultPlayerSize;

        targetPosition = new Vector2(transform.position.x + _Xdistance, transform.position.y +_Ydistance);
        AutoSetDirection(targetPosition);
        list_WalkQueue.Clear();
        walkNow = true;
    }
    /// <summary>
    /// Add to queue position to walk.
    /// </summary>
    /// <param name="_pointName"></param>
    public void WalkAddQueue(string _pointName)
    {
        // Only appends a waypoint, without starting a walk. It is taken when the current target is
        // reached, and a later Walk call discards it.
        WalkQueue wq = new WalkQueue();
        var go = GameObject.Find(_pointName);

        Transform tr = go.transform;
        wq.targetPosition = tr.position;
        wq.pointName = tr.name;
        list_WalkQueue.Add(wq);

    }

    public void WalkStop(WalkDirection _direction)
    {
        if (_direction == WalkDirection.left)
        {
            transform.rotation = Quaternion.Euler(0, 180, 0);
        }
        else if (_direction == WalkDirection.right)
        {
            transform.rotation = Quaternion.Euler(0, 0, 0);
        }
        else if (_direction == WalkDirection.inverse)
        {
            // Rotations set in this class are always 0 or 180 degrees about y, so the flip reads
            // the current facing from that angle.
            if (transform.rotation.eulerAngles.y == 0)
            {
                transform.rotation = Quaternion.Euler(0, 180f, 0);
            }
            else
            {
                transform.rotation = Quaternion.Euler(0, 0, 0);
            }
        }
        walkNow = false;
        animPlayer.SetBool(currentWalkAnimType.ToString(), false);
        animPlayer.SetBool("Walking", false);
        animPlayer.SetBool("Walk", false);
    }

    public bool WalkCheck()
    {
        return walkNow;
    }

    public void WalkSetWalkAnimType(WalkAnimType _wat)
    {
        currentWalkAnimType = _wat;
    }

    private void AutoSetDirection(Vector2 _targetPosition)
    {
        // A target directly above or below, with equal x, makes the character face left (180
        // degrees).
        if (transform.position.x < _targetPosition.x)
        {
            transform.rotation = Quaternion.Euler(0, 0, 0);
        }
        else
        {
            transform.rotation = Quaternion.Euler(0, 180f, 0);
        }
    }

    //sit pass pass_idle walk sit_idle
    public bool CheckAnim(string _animNameCompare)
    {
        // True only once the current layer 0 state has played through at least once
        // (normalizedTime above 1), is not mid-transition, and has the given short name.
        if (animPlayer.GetCurrentAnimatorStateInfo(0).normalizedTime > 1 &&
                        !animPlayer.IsInTransition(0))
        {
            if (animPlayer.GetCurrentAnimatorStateInfo(0).shortNameHash == Animator.StringToHash(_animNameCompare))
            {
                return true;
            }
        }
        return false;
    }

    private int soundHash;
    private bool amITalkingSomethingNow;
    public bool TalkDelayed(string _clipName)
    {
        // Only the first call, while soundHash is 0, starts the clip. Later calls just poll it.
        // Once the clip ends soundHash resets, so polling again after a false result starts the
        // clip anew.
        if (soundHash == 0)
        {
            soundHash = SoundEffectsController.Play_By_Name_Delayed(_clipName);
            amITalkingSomethingNow = true;
        }
        if (SoundEffectsController.IsThisClipPlaying(soundHash))
        {
			animPlayer.SetBool("Talking", true);
			animPlayer.SetBool("IdleTalking", true);
            return true;
        }
        else
        {
			animPlayer.SetBool("Talking", false);
			animPlayer.SetBool("IdleTalking", false);
            soundHash = 0;
            return false;
        }
    }

    public IEnumerator TalkDelayedCor(string _clipName,bool isStrongNameEqual = false)
    {
        // Polls once per frame until the clip stops, then clears the talk flags.
        while (TalkDelayed(_clipName, isStrongNameEqual))
        {
            yield return new WaitForEndOfFrame();
        }
		animPlayer.SetBool("Talking", false);
		animPlayer.SetBool("IdleTalking", false);
        yield return new WaitForEndOfFrame();
    }

    //isStrongNameEqual spider_transform
    public bool TalkDelayed(string _clipName, bool isStrongNameEqual)
    {
        // Same polling pattern, with isStrongNameEqual passed on to the sound lookup.
        if (soundHash == 0)
        {

            soundHash = SoundEffectsController.Play_By_Name_Delayed(_clipName, isStrongNameEqual);
        }
        if (SoundEffectsController.IsThisClipPlaying(soundHash))
        {
			animPlayer.SetBool("Talking", true);
			animPlayer.SetBool("IdleTalking", true);
            return true;
        }
        else
        {
			animPlayer.SetBool("Talking", false);
			animPlayer.SetBool("IdleTalking", false);
            soundHash = 0;
            return false;
        }
    }

    public bool TalkDelayed_RandomPhrase(string[] _clipName, bool isStrongNameEqual)
    {
        if (soundHash == 0)
        {

            // SoundEffectsController picks and starts one of the given clips, under the StopAnd_
            // call, the first time only. Later calls poll that same clip.
            soundHash = SoundEffectsController.StopAnd_Play_By_Name_Random(_clipName, isStrongNameEqual);
        }
        if (SoundEffectsController.IsThisClipPlaying(soundHash))
        {
            animPlayer.SetBool("Talking", true);
            animPlayer.SetBool("IdleTalking", true);
            return true;
        }
        else
        {
            animPlayer.SetBool("Talking", false);
            animPlayer.SetBool("IdleTalking", false);
            soundHash = 0;
            return false;
        }
    }

    public void StopTalking()
    {
        // Stops every sound in SoundEffectsController, not only this character's clip, and resets
        // the handle so the next talk call starts a new clip.
        SoundEffectsController.StopAll();
        animPlayer.SetBool("Talking", false);
        animPlayer.SetBool("IdleTalking", false);
        soundHash = 0;
        amITalkingSomethingNow = false;
    }

    public void Sit()
    {
        animPlayer.SetBool("sitIdle", true);
    }

    public void CallAnimEnded()
    {
        // Raises OnAnimationEnded, which needs a subscriber at that moment.
        OnAnimationEnded();
    }
}
