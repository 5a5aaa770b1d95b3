/// <summary>
/// Empty component offered in the editor under Mesh/Combine Children.
/// </summary>
[UnityEngine.AddComponentMenu("Mesh/Combine Children")]
public class CombineChildren : UnityEngine.MonoBehaviour
{
    public CombineChildren()
    {
    }
}
