/*
 * While running, marks the assigned layout for rebuild every _rebuildTime seconds, starting the
 * loop in OnEnable.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIForceRebuild : MonoBehaviour
{
    [SerializeField] RectTransform _layoutGroupParent = null;
    [SerializeField] float _rebuildTime = 0.5f;
    [SerializeField] bool _unscaledTime = false;

    void OnEnable()
    {
        StartCoroutine( RebuildRoutine() );
    }

    IEnumerator RebuildRoutine()
    {
        while( true )
        {
            // Scaled waits stall while Time.timeScale is 0, so _unscaledTime keeps rebuilds going
            // during a pause.
            if( _unscaledTime )
                yield return new WaitForSecondsRealtime( _rebuildTime );
            else
                yield return new WaitForSeconds( _rebuildTime );

            LayoutRebuilder.MarkLayoutForRebuild( _layoutGroupParent );
        }
    }
}
