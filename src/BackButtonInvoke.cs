/*
 * When the input module's cancel button is pressed, this object's Button is clicked in code,
 * unless a key is being bound.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


public class BackButtonInvoke: MonoBehaviour
{
    private Button b;
    private CustomStandaloneInputModule inputModule;

    void Start()
    {
        b = GetComponent<Button>();
        inputModule = FindObjectOfType<CustomStandaloneInputModule>();
    }

    void Update()
    {
        // The BindingKey check keeps a cancel press made while rebinding a key from also
        // triggering the back action.
        if(Input.GetButtonDown(inputModule.cancelButton) && !GameManager.BindingKey)
        {
            b.onClick.Invoke();
        }
    }
}
