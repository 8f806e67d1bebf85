/*
 * Moves this object along local x to half the estimated width of the linked text mesh's current
 * text, keeping y and z.
 */
using UnityEngine;

public class AlignmentBlock : MonoBehaviour
{

    [SerializeField]
    private tk2dTextMesh contatinsTextMesh;

    private void Start()
    {
        // OnEnable has already run before Start, so on first activation the position is set twice.
        OnEnable();
    }

    public void OnEnable()
    {
        transform.localPosition = new Vector3(calculateWidthOfBloc() / 2, transform.localPosition.y, transform.localPosition.z);
    }

    private float calculateWidthOfBloc()
    {
        float width = contatinsTextMesh.GetEstimatedMeshBoundsForString(contatinsTextMesh.text).size.x * contatinsTextMesh.scale.x;
        return width / contatinsTextMesh.scale.x;
    }
}
