/*
 * Renders one leaderboard row with a place number, a name and a value inside a band width units
 * wide. The place sits at the left, the name just after it, and the value is right-aligned at the
 * far edge. SetText redoes this layout after every text change and shortens the name with an
 * ellipsis when it would run into the value.
 */
using TORDATOR;
using UnityEngine;

public class LeaderboardLine : MonoBehaviour
{
    [SerializeField]
    private tk2dTextMesh positionText;

    [SerializeField]
    private tk2dTextMesh nameText;

    [SerializeField]
    private tk2dTextMesh valueText;

    [SerializeField]
    private float width = 6;
    [SerializeField]
    private float spaceBetween = .1f;

    private void Start()
    {
        // These anchors make the x positions set in updatePosition the left edges of place and
        // name and the right edge of value.
        positionText.anchor = TextAnchor.LowerLeft;
        nameText.anchor = TextAnchor.LowerLeft;
        valueText.anchor = TextAnchor.LowerRight;
    }

    private void OnDrawGizmos()
    {
        Vector3 origin = transform.position;
        origin.y += 0.5f;
        Vector3 end = origin + Vector3.down;
        // Draws two vertical guides one unit tall, at x 0 and at width, marking the row's layout
        // band.
        Vector3 offset = Vector3.right*width;
        Gizmos.DrawLine(origin, end);
        Gizmos.DrawLine(origin+offset, end+offset);
    }

    public LeaderboardLine SetColor(Color color)
    {
        positionText.color = color;
        nameText.color = color;
        valueText.color = color;
        return this;
    }

    public LeaderboardLine SetText(int position, string name, string value)
    {
        positionText.text = position + ".";
        nameText.text = name;
        valueText.text = value;
        updatePosition();
        return this;
    }

    public LeaderboardLine SetPosition(float offset)
    {
        // Activates the row and moves it offset units down from its parent.
        gameObject.SetActive(true);
        transform.localPosition = Vector3.down*offset;
        return this;
    }

    private void updatePosition()
    {
        Vector3 localPosition;
        float leftPosition = 0;
        float rightPosition = width;

        float positionWidth = positionText.GetEstimatedMeshBoundsForString(positionText.text).size.x;
        localPosition = positionText.transform.localPosition;
        localPosition.x = leftPosition;
        positionText.transform.localPosition = localPosition;
        leftPosition += spaceBetween + positionWidth;

        float nameWidth = nameText.GetEstimatedMeshBoundsForString(nameText.text).size.x;
        localPosition = nameText.transform.localPosition;
        localPosition.x = leftPosition;
        nameText.transform.localPosition = localPosition;
        leftPosition += nameWidth;

        localPosition = valueText.transform.localPosition;
        localPosition.x = rightPosition;
        valueText.transform.localPosition = localPosition;
        rightPosition -= valueText.GetEstimatedMeshBoundsForString(valueText.text).size.x;

        // This is the gap between the name's end and the value's start. For example, width 6, a
        // place 0.4 wide, spaceBetween 0.1, a name 4 wide and a value 2 wide give left 4.5, right
        // 4 and a gap of -0.5.
        float remainingSpace = rightPosition - leftPosition;

        if (remainingSpace < 0)
        {
            // Passes the overlap, 0.5 in that example, to shorten the name.
            nameText.SetTextAndPastEllipsis(-remainingSpace, nameText.text);
        }
    }
}
