using UnityEngine;

// An entry of the stamp panel: the image under Resources/Stamps it stamps
public class PaintStampPanelItem : MonoBehaviour {

	public string stampName;
}
