/*
 * Extends the UI grid layout so cells stretch to fill the rect. It fixes either the column or the
 * row count, derives the other from the child count, and sets cellSize from the space left after
 * padding and spacing.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode, AddComponentMenu("Layout/Auto Grid Layout Group", 152)]
public class AutoGridLayout : GridLayoutGroup
{
    [SerializeField]
    private bool m_IsColumn = false;
    
    [SerializeField]
    private int m_Column = 1;
    
    [SerializeField]
    private int m_Row = 1;

    public override void CalculateLayoutInputHorizontal()
    {
        base.CalculateLayoutInputHorizontal();

        float columns = -1, rows = -1;
        if (m_IsColumn)
        {
            columns = m_Column;
            if (columns <= 0)
                columns = 1;
            // columns is a float, so the division is not truncated: 7 children in 3 columns give
            // ceil(2.33) = 3 rows.
            rows = Mathf.CeilToInt(transform.childCount / columns);
        }
        else
        {
            rows = m_Row;
            if (rows <= 0)
                rows = 1;
            columns = Mathf.CeilToInt(transform.childCount / rows);
        }

        float h = this.rectTransform.rect.height - (rows - 1) * this.spacing.y - (padding.top + padding.bottom);
        // With width 300, spacing.x 10, no padding and 3 columns, w = 300 - 20 = 280, so each cell
        // is 93.3 wide.
        float w = this.rectTransform.rect.width - (columns - 1) * this.spacing.x - (padding.right + padding.left);

        cellSize = new Vector2(w / columns, h / rows);
    }
}
