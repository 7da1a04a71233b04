// Stand-in for the MeshExploder add-on effect: there are no meshes here to split, so Explode shows nothing.
using UnityEngine;

public class MeshExploder : MonoBehaviour
{
    public void Explode() { }
}
