/*
 * Counts the colliders inside the tile's trigger. The first child's sprite fades to 0.7 alpha
 * while any are inside and returns to full alpha once the count drops to zero, which is also the
 * floor the count is held at.
 */
using UnityEngine;

public class PassTileObj : MonoBehaviour
{
    private int m_iIncomeCount;


    void Start()
    {
        m_iIncomeCount = 0;
     
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        m_iIncomeCount++;

        if(m_iIncomeCount > 0)
        {
            var c1 = transform.GetChild(0).GetComponent<SpriteRenderer>().color;
            transform.GetChild(0).GetComponent<SpriteRenderer>().color = new Color(c1.r, c1.g, c1.b, 0.7f);
        }
    }

    private void OnTriggerExit2D(Collider2D col)
    {
        m_iIncomeCount--;

        if (m_iIncomeCount <= 0)
        {
            var c1 = transform.GetChild(0).GetComponent<SpriteRenderer>().color;
            transform.GetChild(0).GetComponent<SpriteRenderer>().color = new Color(c1.r, c1.g, c1.b, 1f);
            m_iIncomeCount = 0;
        }
    }

    /// <summary>
    /// Overwrites the count directly. The alpha changes only at the next enter or exit.
    /// </summary>
    public void SetIncomeCount(int count)
    {
        m_iIncomeCount = count;
    }
}
