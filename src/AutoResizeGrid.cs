/*
 * Sizes grid cells once at start so row by col cells fill the rect.
 */
using UnityEngine;

public class AutoResizeGrid : MonoBehaviour {
	public int row;
	public int col;
	void Start () {
		RectTransform rectTransform = gameObject.GetComponent<RectTransform>();
		UnityEngine.UI.GridLayoutGroup gridLayoutGroup = gameObject.GetComponent<UnityEngine.UI.GridLayoutGroup>();
		
		// Spacing is subtracted once per column and row: width 400, col 4, spacing.x 10 gives (400
		// - 40) / 4 = 90.
		gridLayoutGroup.cellSize = new Vector2((rectTransform.rect.width - col * gridLayoutGroup.spacing.x) / col , (rectTransform.rect.height  - row * gridLayoutGroup.spacing.y ) / row);
	}
}
