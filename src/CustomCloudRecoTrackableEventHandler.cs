/*
 * Reacts to tracking changes of the TrackableBehaviour on the same object, but only when its name
 * equals GlobalFunctions.targetNum. Start registers this handler, the tracker then calls
 * OnTrackableStateChanged, and that method passes a found or lost result to ChangeState. When the
 * target is found, the manager object is shown, cloud recognition stops and the scan line is
 * hidden. When it is lost, the manager is hidden, found trackables are cleared, recognition
 * restarts and the scan line animation resets.
 */
using UnityEngine;
using Vuforia;
using UnityEngine.SceneManagement;

/// <summary>
/// A custom handler that implements the ITrackableEventHandler interface.
/// </summary>
public class CustomCloudRecoTrackableEventHandler : MonoBehaviour
                                               ,ITrackableEventHandler
{
    public GameObject manager;

    public ScanLine scanLine;
    #region PRIVATE_MEMBER_VARIABLES

    private TrackableBehaviour mTrackableBehaviour;

    #endregion // PRIVATE_MEMBER_VARIABLES

    #region UNTIY_MONOBEHAVIOUR_METHODS

    void Start()
    {
        // Without a TrackableBehaviour on this object nothing is registered, so no state callbacks
        // arrive here.
        mTrackableBehaviour = GetComponent<TrackableBehaviour>();
        if (mTrackableBehaviour)
        {
            mTrackableBehaviour.RegisterTrackableEventHandler(this);
        }
    }

    #endregion // UNTIY_MONOBEHAVIOUR_METHODS

    #region PUBLIC_METHODS

    /// <summary>
    /// Implementation of the ITrackableEventHandler function called when the
    /// tracking state changes.
    /// </summary>
    public void OnTrackableStateChanged(
            TrackableBehaviour.Status previousStatus,
            TrackableBehaviour.Status newStatus)
    {
        Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " found");
        Debug.Log("Compare: " + mTrackableBehaviour.TrackableName + " with " + GlobalFunctions.targetNum);
        if (mTrackableBehaviour.TrackableName == GlobalFunctions.targetNum)
        {
            Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " state changed");
            if (newStatus == TrackableBehaviour.Status.DETECTED ||
                newStatus == TrackableBehaviour.Status.TRACKED ||
                newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED)
            {
                ChangeState(true);
            }
            else
            {
                // A change from NO_POSE to UNKNOWN is ignored, so it neither hides the manager nor
                // restarts recognition.
                if (previousStatus == TrackableBehaviour.Status.NO_POSE &&
                    newStatus == TrackableBehaviour.Status.UNKNOWN)
                {
                    return;
                }

                ChangeState(false);
            }
        }
    }

    private void ChangeState(bool state)
    {
        // manager must be assigned; it is active exactly while the matching target counts as
        // found.
        manager.SetActive(state);

        ObjectTracker objectTracker = TrackerManager.Instance.GetTracker<ObjectTracker>();
        if (objectTracker != null)
        {
            if (state)
            {
                // While tracked, the finder is stopped; on loss, ClearTrackables(false) drops the
                // found targets before StartRecognition searches again.
                objectTracker.TargetFinder.Stop();
            }
            else
            {
                objectTracker.TargetFinder.ClearTrackables(false);
                objectTracker.TargetFinder.StartRecognition();
            }

            // The scan line shows only while searching, the inverse of state, and is touched only
            // when an ObjectTracker exists.
            ShowScanLine(!state);
        }
    }

    private void ShowScanLine(bool show)
    {
        if(scanLine != null)
        {
            Renderer scanRender = scanLine.GetComponent<Renderer>();

            if (show)
            {
                if(!scanRender.enabled)
                    scanRender.enabled = true;

                scanLine.ResetAnimation();
            }
            else
            {
                if(scanRender.enabled)
                {
                    scanRender.enabled = false;
                    // This scales the handler's own transform back to one, not the scan line's.
                    transform.localScale = Vector3.one;
                }
            }
        }
    }

    #endregion
}
