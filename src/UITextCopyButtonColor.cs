/*
 * Tints a TextMeshPro label in two ways. Hovering darkens its font material's face colour to 75%.
 * When the parent Button is not interactable, the vertex colour drops to half. The font-material
 * colour handles hover and the text colour handles disabled, so the two effects can combine.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UITextCopyButtonColor: MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    private TextMeshProUGUI text;
    private Button btn;
    private Color currentFaceColor;
    private Color currentColor;
    private Color hoveredColor;
    private Color disabledColor;

    // Use this for initialization
    private void Start()
    {
        text = GetComponent<TextMeshProUGUI>();
        // Without a Button parent, btn stays null and Update never changes the colour.
        if (transform.parent.GetComponent<Button>())
        {
            btn = transform.parent.GetComponent<Button>();
        }
        currentFaceColor = text.color;
        currentColor = text.fontMaterial.GetColor(ShaderUtilities.ID_FaceColor);
        // Multiplying a Color scales its alpha too, so alpha is set back to 1 below; for example,
        // white becomes (0.75, 0.75, 0.75, 1).
        hoveredColor = text.fontMaterial.GetColor(ShaderUtilities.ID_FaceColor) * 0.75f;
        disabledColor = (currentFaceColor * 0.5f);

        currentColor.a = 1;
        hoveredColor.a = 1;
        disabledColor.a = 1;
        currentFaceColor.a = 1;

    }

    /// <summary>
    /// On the first enable, OnEnable runs before Start, so text is still null and nothing happens;
    /// on later enables, any hover tint left over is cleared.
    /// </summary>
    private void OnEnable()
    {
        if (text)
        {
            text.fontMaterial.SetColor(ShaderUtilities.ID_FaceColor, currentColor);
        }
    }

    void Update()
    {
        if (btn)
        {
            if (btn.interactable)
            {
                text.color = currentFaceColor;
            }
            else
            {
                text.color = disabledColor;
            }
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        text.fontMaterial.SetColor(ShaderUtilities.ID_FaceColor, hoveredColor);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        text.fontMaterial.SetColor(ShaderUtilities.ID_FaceColor, currentColor);
    }
}
