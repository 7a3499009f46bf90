/*
 * Limits an InputField to MaxLimit bytes of UTF-8 by rejecting each typed character that would
 * push it over. After every change it also deletes characters that match the listed patterns.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class InputFieldRule : MonoBehaviour
{
    public InputField inputField;
    public int MaxLimit =18;
    /// <summary>
    /// The patterns match surrogates, private-use and unassigned characters, one block of symbols,
    /// and all whitespace.
    /// </summary>
    public List<string> patten = new List<string>{
        @"\p{Cs}",
        @"\p{Co}",
        @"\p{Cn}",
        @"[\u2702-\u27B0]",// U+2702 ~ U+27B0 32个杂项符号
        @"\s"
    };

    void Awake()
    {
        inputField = gameObject.transform.GetComponent<InputField>();
    }
    // Start is called before the first frame update
    void Start()
    {
        inputField.onValidateInput = new InputField.OnValidateInput(_OnValidateInput);//筛选逻辑
        inputField.onValueChanged.AddListener(delegate {  //正则替换非法字符，减少字符串判断次数
            for (int i = 0; i < patten.Count; i++) {
                inputField.text = System.Text.RegularExpressions.Regex.Replace(inputField.text, patten[i], "");
            }
        });
    
    }
    private char _OnValidateInput(string text, int charIndex, char addedChar) {
        // The byte count includes the new character. With MaxLimit 18 and 3-byte CJK characters,
        // six fit exactly and a seventh (21 bytes) is rejected; returning '\0' tells InputField to
        // drop it.
        if (Encoding.UTF8.GetBytes(text + addedChar).Length > MaxLimit) {
            return '\0';
        }//现在的字符串的byte数已经大于最大限制，不往文本框添加这个输入;
        return addedChar;//还能录入，那么才显示输入的字符
    }
}
