/*
 * Runs a timed input challenge. PrepareData lays out a row of randomly chosen tap or swipe marks,
 * subscribes to finger tap and swipe events and then waits on the StartChallenge timer. Each input
 * is checked against the next uncleared step. A match swaps that step's mark for an OK version and
 * moves on, while a mismatch swaps in a failed mark and ends the challenge early. When time runs
 * out or a step fails, the timer unsubscribes the handlers, kills every mark and writes the
 * outcome to the static result.
 */
using UnityEngine;
using System.Collections;

public class ChallengeManager : MonoBehaviour
{
    public enum ChallengeResult
    {
        Failed,
        Defended,
        Attacked
    }

    /// <summary>
    /// Static, so the outcome is shared by all instances. It is reset to Failed at the start of
    /// PrepareData and only becomes Attacked or Defended once every step is cleared.
    /// </summary>
    public static ChallengeResult result = ChallengeResult.Failed;

    public bool IsOfense;
    public Transform Root;

    /// <summary>
    /// This array and the next two are parallel and indexed by step. Each has actionCount entries.
    /// </summary>
    SwarmItem[] stepObjects;
    FingerGestures.SwipeDirection[] stepDirections;
    DataCache.ChallengeTypes[] stepTypes;

    /// <summary>
    /// Index of the next step to match, which is also the number of steps cleared so far. It equals
    /// the array length once all steps are cleared.
    /// </summary>
    int clearSteps = 0;
    bool failed = false;

    public float StepSeparation = 17f;
    public float ChallengeTime = 4f;

    /// <summary>
    /// Validated always returns true, so this instance always registers itself as
    /// MANAGERS.Challenge.
    /// </summary>
    void Awake()
    {
        if (!Validated())
        {
            PanelData<DataGame>.i.LogError("ChallengeManager -> Validated -> FALSE");
            return;
        }

        MANAGERS.Challenge = this;
    }

    bool Validated()
    {
        return true;
    }

    public IEnumerator PrepareData(int actionCount, float actionTime, bool isOfensive)
    {
        IsOfense = isOfensive;
        ChallengeTime = actionTime;

        failed = false;
        clearSteps = 0;
        result = ChallengeResult.Failed;

        // For example, actionCount 4 with separation 17 gives (3*17)/2 = 25.5. The marks then sit
        // at -25.5, -8.5, 8.5 and 25.5 from Root along the world x axis, centred on Root.
        float halfChallengeWidth = ((actionCount - 1) * StepSeparation) / 2;

        Vector3 startPos = Root.position + (Vector3.left * halfChallengeWidth);
        Vector3 distance = Vector3.right * StepSeparation;

        stepObjects = new SwarmItem[actionCount];
        stepDirections = new FingerGestures.SwipeDirection[actionCount];
        stepTypes = new DataCache.ChallengeTypes[actionCount];

        SwarmItem sItem = null;

        for (int n = 0; n < actionCount; n++)
        {
            // The integer Random.Range excludes its maximum, so r is 0 to 5. Two of the six values
            // map to Tap, giving a tap a 2/6 chance and each swipe direction 1/6.
            int r = Random.Range(0, 6);

            switch (r)
            {
                case 0:
                case 5:
                    stepDirections[n] = FingerGestures.SwipeDirection.None;
                    stepTypes[n] = DataCache.ChallengeTypes.Tap;
                    break;
                case 1:
                    stepDirections[n] = FingerGestures.SwipeDirection.Down;
                    stepTypes[n] = DataCache.ChallengeTypes.SlideDown;
                    break;
                case 2:
                    stepDirections[n] = FingerGestures.SwipeDirection.Left;
                    stepTypes[n] = DataCache.ChallengeTypes.SlideLeft;
                    break;
                case 3:
                    stepDirections[n] = FingerGestures.SwipeDirection.Right;
                    stepTypes[n] = DataCache.ChallengeTypes.SlideRight;
                    break;
                case 4:
                    stepDirections[n] = FingerGestures.SwipeDirection.Up;
                    stepTypes[n] = DataCache.ChallengeTypes.SlideUp;
                    break;
            }

            // The step type cast to int selects which item the Challenges pool activates.
            sItem = PanelData<DataCache>.i.Challenges.ActivateItem((int)stepTypes[n]);
            sItem.transform.position = startPos + ((float)n * distance);
            sItem.transform.rotation = Root.rotation;
            // The world position set above is kept when the item is parented to Root.
            sItem.transform.parent = Root;

            stepObjects[n] = sItem;
        }

        // Handlers are attached only after every mark exists and are detached in StartChallenge.
        FingerGestures.OnFingerTap += HandleFingerGesturesOnFingerTap;
        FingerGestures.OnFingerSwipe += HandleFingerGesturesOnFingerSwipe;

        // PrepareData finishes only when the challenge ends, so a caller yielding on it can read
        // result right afterwards.
        yield return StartCoroutine(StartChallenge());
    }

    void HandleFingerGesturesOnFingerSwipe(int fingerIndex, Vector2 startPos, FingerGestures.SwipeDirection direction, float velocity)
    {
        ProcessNextStep(direction);
    }

    void HandleFingerGesturesOnFingerTap(int fingerIndex, Vector2 fingerPos)
    {
        // A tap is passed as None, the same direction stored for Tap steps.
        ProcessNextStep(FingerGestures.SwipeDirection.None);
    }

    void ProcessNextStep(FingerGestures.SwipeDirection direction)
    {
        // Ignores input once every step is cleared, where stepDirections[clearSteps] would index
        // past the end, and once a step has failed, while its mark stays on screen.
        if (failed || clearSteps >= stepDirections.Length)
            return;

        if (direction == stepDirections[clearSteps])
            GoodStep();
        else
            BadStep();
    }

    void GoodStep()
    {
        DataCache.ChallengeTypes newType = DataCache.ChallengeTypes.Tap;

        switch (stepTypes[clearSteps])
        {
            case DataCache.ChallengeTypes.SlideDown:
                newType = DataCache.ChallengeTypes.SlideDown_OK;
                break;
            case DataCache.ChallengeTypes.SlideLeft:
                newType = DataCache.ChallengeTypes.SlideLeft_OK;
                break;
            case DataCache.ChallengeTypes.SlideRight:
                newType = DataCache.ChallengeTypes.SlideRight_OK;
                break;
            case DataCache.ChallengeTypes.SlideUp:
                newType = DataCache.ChallengeTypes.SlideUp_OK;
                break;
            case DataCache.ChallengeTypes.Tap:
                newType = DataCache.ChallengeTypes.Tap_OK;
                break;
        }

        SwarmItem sItem = PanelData<DataCache>.i.Challenges.ActivateItem((int)newType);
        // The mark is replaced in place: the new item takes the old position, and the old one is
        // killed. Updating the array slot makes StartChallenge kill the replacement.
        sItem.transform.position = stepObjects[clearSteps].transform.position;
        sItem.transform.rotation = Root.rotation;
        sItem.transform.parent = Root;

        stepObjects[clearSteps].Kill();

        stepObjects[clearSteps] = sItem;

        // The timer loop does not watch clearSteps, so after the last step clears, the challenge
        // still waits for ChallengeTime to run out.
        ++clearSteps;
    }

    void BadStep()
    {
        DataCache.ChallengeTypes newType = DataCache.ChallengeTypes.Tap;

        switch (stepTypes[clearSteps])
        {
            case DataCache.ChallengeTypes.SlideDown:
                newType = DataCache.ChallengeTypes.SlideDown_NOOK;
                break;
            case DataCache.ChallengeTypes.SlideLeft:
                newType = DataCache.ChallengeTypes.SlideLeft_NOOK;
                break;
            case DataCache.ChallengeTypes.SlideRight:
                newType = DataCache.ChallengeTypes.SlideRight_NOOK;
                break;
            case DataCache.ChallengeTypes.SlideUp:
                newType = DataCache.ChallengeTypes.SlideUp_NOOK;
                break;
            case DataCache.ChallengeTypes.Tap:
                newType = DataCache.ChallengeTypes.Tap_NOOK;
                break;
        }

        SwarmItem sItem = PanelData<DataCache>.i.Challenges.ActivateItem((int)newType);
        sItem.transform.position = stepObjects[clearSteps].transform.position;
        sItem.transform.rotation = Root.rotation;
        sItem.transform.parent = Root;

        stepObjects[clearSteps].Kill();

        stepObjects[clearSteps] = sItem;

        // clearSteps is not advanced, so it stays below the step count and the result becomes
        // Failed.
        failed = true;
    }

    IEnumerator StartChallenge()
    {
        float remainingTime = ChallengeTime;

        while (remainingTime > 0 && !failed)
        {
            // Counts down by frame time. Only a failure leaves the loop early.
            remainingTime -= Time.deltaTime;

            yield return new WaitForEndOfFrame();
        }

        if (failed)
        {
            // Keeps the failed mark visible before cleanup.
            yield return new WaitForSeconds(1.5f);
        }

        FingerGestures.OnFingerTap -= HandleFingerGesturesOnFingerTap;
        FingerGestures.OnFingerSwipe -= HandleFingerGesturesOnFingerSwipe;

        for (int n = 0; n < stepObjects.Length; n++)
        {
            stepObjects[n].Kill();
        }

        // With 4 steps and 3 cleared, the result is Failed. With actionCount 0, both values are 0
        // and the result counts as a success.
        if (clearSteps == stepObjects.Length)
        {
            result = IsOfense ? ChallengeResult.Attacked : ChallengeResult.Defended;
        }
        else
        {
            result = ChallengeResult.Failed;
        }
    }
}
