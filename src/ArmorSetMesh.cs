/*
 * Pairs an item id with the sprite meshes its armor piece shows.
 */
using Anima2D;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ArmorSetMesh : MonoBehaviour
{
    public ItemId ItemId;
    public SpriteMesh[] Meshes;
}
