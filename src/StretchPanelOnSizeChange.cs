/*
 * Keeps a scroll view panel's clip region matched to the screen as the orthographic camera zooms.
 * Awake resolves the camera and the UIRoot, and disables the component for good if any reference
 * is missing. Start recomputes the region once, then Update recomputes it on any frame where
 * orthographicSize has changed.
 */
using UnityEngine;

public class StretchPanelOnSizeChange : MonoBehaviour {
    
    public UIScrollView scrollView;
	public UIRoot uiRoot;
    public Camera camera;
    
    private float m_lastSize = 0;
    private bool m_active = true;

    void Awake()
    {
        // Falls back to UICamera.currentCamera when no camera is assigned. The camera is forced to
        // orthographic because the clipping math scales by orthographicSize.
        if (camera == null) camera = UICamera.currentCamera;

        if (camera != null)
        {
            camera.orthographic = true;
            m_lastSize = camera.orthographicSize;
        }
		
		if( uiRoot == null )
		{
			uiRoot = NGUITools.FindInParents<UIRoot>(gameObject);
		}

        if (camera == null || scrollView == null || uiRoot == null)
        {
            m_active = false;
        }
    }

    void Start()
    {
        if (m_active)
        {
            CalculateNewClipping();
        }
    }

    // Update is called once per frame
    void Update () 
    {
        if (m_active)
        {
            if (m_lastSize != camera.orthographicSize)
            {
                CalculateNewClipping();
            }
            m_lastSize = camera.orthographicSize;
        }
    }

    void CalculateNewClipping()
    {
		// Converts the screen width into UIRoot units for a fixed manualHeight. With manualHeight
		// 720, a 1280x720 screen and a 2560x1440 screen both give 1280. Both sides are then scaled
		// by orthographicSize, and the clip's x and y offsets are kept.
		float unscaledWidth = ( (float)uiRoot.manualHeight / (float)Screen.height ) * Screen.width;
        float newWidth = unscaledWidth * camera.orthographicSize;
		float newHeight = uiRoot.manualHeight * camera.orthographicSize;
        scrollView.panel.baseClipRegion = new Vector4( scrollView.panel.baseClipRegion.x, scrollView.panel.baseClipRegion.y, newWidth, newHeight );
    }

}
