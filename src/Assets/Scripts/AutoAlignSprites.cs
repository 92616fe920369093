/*
 * Places each direct child once at start, in a row or column spaced tileWidth apart.
 */
using UnityEngine;

public class AutoAlignSprites : MonoBehaviour
{
    public float tileWidth = 1f;
    public bool alignHorizontally = true;

    private void Start()
    {
        AlignTiles();
    }

    private void AlignTiles()
    {
        int index = 0;
        foreach (Transform child in transform)
        {
            // Child order sets the position: with tileWidth 1.5, the third child (index 2) lands
            // at 3 on the chosen axis.
            Vector3 newPosition = alignHorizontally
                ? new Vector3(index * tileWidth, 0, 0)
                : new Vector3(0, index * tileWidth, 0);
            child.localPosition = newPosition;
            index++;
        }
    }
}
