/*
 * Swaps the mouse cursor between a default and a hover texture with the hotspot at the texture's
 * centre. Start sets the default, and the two public pointer methods switch between the two
 * textures.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CursorManager : MonoBehaviour
{
    [SerializeField] private Texture2D defaultCursor;
    [SerializeField] private Texture2D hoverCursor;
    private Vector2 cursorHotspot;

    void Start()
    {
        SetCursor(defaultCursor);
    }

    void SetCursor(Texture2D cursorTexture)
    {
        if (cursorTexture == null)
        {
            Debug.LogError("Cursor texture is not assigned!");
            return;
        }

        // Integer halves of the size: a 32×32 texture gives hotspot (16, 16), and a side of 33
        // pixels also gives 16.
        cursorHotspot = new Vector2(cursorTexture.width / 2, cursorTexture.height / 2);
        Cursor.SetCursor(cursorTexture, cursorHotspot, CursorMode.Auto);
    }

    public void OnPointerEnterButton()
    {
        SetCursor(hoverCursor);
    }

    public void OnPointerExitButton()
    {
        SetCursor(defaultCursor);
    }
}
