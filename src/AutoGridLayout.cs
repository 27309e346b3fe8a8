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

        float count = -1, count2 = -1;
        if (m_IsColumn)
        {
            count = m_Column;
            if (count <= 0)
                count = 1;
            count2 = Mathf.CeilToInt(transform.childCount / count);
        }
        else
        {
            count2 = m_Row;
            if (count2 <= 0)
                count2 = 1;
            count = Mathf.CeilToInt(transform.childCount / count2);
        }

        float h = this.rectTransform.rect.height - (count2 - 1) * this.spacing.y - (padding.top + padding.bottom);
        float w = this.rectTransform.rect.width - (count - 1) * this.spacing.x - (padding.right + padding.left);

        var cellSize = new Vector2(w / count, h / count2);

        this.cellSize = cellSize;
    }
}
