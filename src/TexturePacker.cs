using UnityEngine;

/// <summary>
/// Use this to pack multiple textures into one texture for faster rendering.
/// If you don't see any changes in the editor, try stopping the editing and 
/// pressing the play button to see the textures being well batched into one. 
/// </summary>
public class TexturePacker : MonoBehaviour
{
    public Texture2D packedTexture;
    public string shaderType="Transparent/Cutout/Diffuse";
    public int textureSize = 512;
    /// <summary>
    /// Gathers the main textures of all child meshes, inactive ones included, into one atlas. It
    /// gives them one shared material and remaps their UVs into it.
    /// </summary>
    void Start()
    {
        Material newMat = new Material(Shader.Find(shaderType));
        MeshFilter[] meshFilters= gameObject.GetComponentsInChildren<MeshFilter>(true);

        // Indexed like meshFilters; children without a texture leave a null slot, so areaSplit[x]
        // stays aligned with meshFilters[x].
        Texture2D[] texturesToBePacked = new Texture2D[meshFilters.Length];

        int actuallyValidObjects = 0;
        for (int x=0;x<meshFilters.Length;x++)
        {
            if (!meshFilters[x].gameObject.renderer.material.mainTexture)
                continue;
            texturesToBePacked[x] = (Texture2D)meshFilters[x].gameObject.renderer.material.mainTexture;
            actuallyValidObjects++;
        }

        //only perform packing if there is actually texture that needs to be packed.
        if (actuallyValidObjects > 0)
        {
            packedTexture = new Texture2D(textureSize, textureSize);
            // Rects come back in 0..1 UV space, one per input, with zero padding and the atlas
            // capped at textureSize.
            Rect[] areaSplit = packedTexture.PackTextures(texturesToBePacked, 0, textureSize);
            newMat.mainTexture = packedTexture;

            Vector2[] currentUVs;
            Vector2[] newUVs;
            for (int x = 0; x < meshFilters.Length; x++)
            {
                // Every child gets the shared material, including those that had no texture.
                meshFilters[x].gameObject.renderer.material = newMat;
                currentUVs = meshFilters[x].mesh.uv;
                newUVs = new Vector2[currentUVs.Length];
                for (int y = 0; y < currentUVs.Length; y++)
                {
                    // Example: UV (0.5, 0.5) in a rect at x 0.25, y 0, width 0.25, height 0.5 maps
                    // to (0.375, 0.25).
                    newUVs[y] = new Vector2((currentUVs[y].x * areaSplit[x].width) + areaSplit[x].x,
                    (currentUVs[y].y * areaSplit[x].height) + areaSplit[x].y);
                    meshFilters[x].mesh.uv = newUVs;
                }
            }
        }
        //Must set this otherwise tile-based thingy will look weird. Command are setup
        //to make use of it.
        if (packedTexture != null)
        {
            packedTexture.filterMode = FilterMode.Point;
            packedTexture.wrapMode = TextureWrapMode.Repeat;
        }
    }
}
