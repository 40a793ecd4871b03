/*
 * Holds an inclusive integer range. With 3 to 5, both 3 and 5 are in range. If min is greater than
 * max, no number is in range.
 */
using UnityEngine;

public class DataRange 
{
    public int m_min;
    public int m_max;

    public void SetRange(int min, int max)
    {
        m_min = min;
        m_max = max;
    }

    public bool IsInRange(int number)
    {
        return number >= m_min && number <= m_max;
    }
}
