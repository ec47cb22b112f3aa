/*
 * Maps a RectTransform's world corners to a screen Rect whose y is measured down from the screen's
 * top.
 */
using UnityEngine;

public static class RectTransformExtension
{
    public static Rect GetScreenRect(this RectTransform rectTransform, Canvas canvas)
    {
        Vector3[] fourCornersArray = new Vector3[4];
        Vector3[] twoCornersArray = new Vector3[2];
        // Corners arrive bottom-left, top-left, top-right, bottom-right, so indexes 1 and 3 give
        // opposite corners.
        rectTransform.GetWorldCorners(fourCornersArray);
        if (canvas.renderMode == RenderMode.ScreenSpaceCamera
            || canvas.renderMode == RenderMode.WorldSpace)
        {
            twoCornersArray[0] = RectTransformUtility.WorldToScreenPoint(canvas.worldCamera, fourCornersArray[1]);
            twoCornersArray[1] = RectTransformUtility.WorldToScreenPoint(canvas.worldCamera, fourCornersArray[3]);
        }
        else
        {
            twoCornersArray[0] = RectTransformUtility.WorldToScreenPoint(null, fourCornersArray[1]);
            twoCornersArray[1] = RectTransformUtility.WorldToScreenPoint(null, fourCornersArray[3]);
        }
        // With Screen.height 1080, a y of 900 becomes 180 and a y of 700 becomes 380.
        twoCornersArray[0].y = Screen.height - twoCornersArray[0].y;
        twoCornersArray[1].y = Screen.height - twoCornersArray[1].y;

        // Top-left becomes the origin, so the size stays positive (height 200 in that example).
        return new Rect(twoCornersArray[0], twoCornersArray[1] - twoCornersArray[0]);
    }
}
