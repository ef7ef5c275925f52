/*
 * Moves the object with the mouse while the left button is held, keeping its screen depth from the
 * main camera.
 */
using UnityEngine;
using System.Collections;

public class dhDragScript : RHMonoBehaviour {
	IEnumerator OnDrag()
    {
        Vector3 scrSpace = Camera.main.WorldToScreenPoint(cacheTransform.position);
        // This offset keeps the grabbed spot under the cursor instead of snapping the object's
        // origin to it.
        Vector3 offset = cacheTransform.position - Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, scrSpace.z));
   
		while(Input.GetMouseButton(0))
        {
            Vector3 curScreenSpace = new Vector3 (Input.mousePosition.x, Input.mousePosition.y, scrSpace.z);
            Vector3 curPosition = Camera.main.ScreenToWorldPoint(curScreenSpace) + offset;
            cacheTransform.position = curPosition;
            yield return null;
        }
    }
}
