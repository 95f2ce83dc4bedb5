/*
 * Sizes a fixed set of bar widgets from sales values and labels them. It can grey out bars whose
 * tag lacks "today" and may show a gold crown on the highest bar. If either input is null, or its
 * length differs from the bar count, the call returns with nothing changed.
 */
using UnityEngine;

public class SalesGraph : MonoBehaviour
{
    public SalesGraphBar[] SalesGraphBars;
    public UISprite ImageVertialLine;
    public UISprite ImageHorizontalLine;

    public int ReservedSpaceForCrown = 30;

    public void GenerateGraph(string[] tags, int[] values, int silverCrownIndex, int goldCrownIndex, bool highlightToday = false)
    {
        if (tags == null || values == null)
        {
            return;
        }

        if (tags.Length != SalesGraphBars.Length || values.Length != SalesGraphBars.Length)
        {
            return;
        }

        float maxValue = Mathf.Max(values);

        var remainingSpace = ImageVertialLine.height - ReservedSpaceForCrown;
        var firstCrownIndex = 0;

        var hasGoldCrown = false;

        //we are going from the last to the first, because the last one will override the first one
        for (var i = SalesGraphBars.Length - 1; i >= 0; i--)
        {
            SalesGraphBars[i].ImageGrown.gameObject.SetActive(false);

            // If every value is 0, the percentage is 0.
            var percentage = maxValue == 0 ? 0f : values[i]/maxValue;

            SalesGraphBars[i].ImageBar.height = (int)(remainingSpace * percentage);

            SalesGraphBars[i].LabelTag.text = tags[i];

            if (highlightToday)
            {
                if (!SalesGraphBars[i].LabelTag.text.ToLower().Contains("today"))
                {
                    SalesGraphBars[i].ImageBar.color = new Color(0.4f, 0.4f, 0.4f);
                }

            }

            if (i == goldCrownIndex)
            {
                hasGoldCrown = true;
            }

            // Because the loop counts down, this ends on the lowest index holding the maximum;
            // when all values are zero it stays 0.
            if (percentage == 1)
            {
                //id of highest record from 90, 60, 30 days ago
                firstCrownIndex = i;
            }
        }

        // Only whether goldCrownIndex falls within the bar range matters; the crown goes on the
        // top bar, not on that index.
        if (hasGoldCrown)
        {
            SalesGraphBars[firstCrownIndex].ImageGrown.gameObject.SetActive(true);
            SalesGraphBars[firstCrownIndex].ImageGrown.spriteName = "crown_gold";
        }
        
    }
}
