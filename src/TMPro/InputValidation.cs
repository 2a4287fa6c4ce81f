/*
 * Two TextMeshPro input validators, each given one typed character, return it if accepted or
 * (char)0 if rejected, and edit text and the caret position themselves. The digit validator
 * appends any digit. The phone validator appends the digit together with whatever punctuation is
 * due at the current text length.
 */
using UnityEngine;


namespace TMPro
{
    #region Validator Classes
    /// <summary>
    /// Example of an Input Validator that only accepts positive numbers up to 3 digits in length.
    /// </summary>
    [System.Serializable]
    public class TMP_DigitValidator : TMP_InputValidator
    {
        // Custom text input validation function
        override public char Validate(ref string text, ref int pos, char ch)
        {
            // Appends at the end whatever pos holds, with no length check.
            if (ch >= '0' && ch <= '9')
            {
                text += ch;
                pos += 1;
                return ch;
            }

            return (char)0;
        }
    }


    /// <summary>
    /// Example of an input validator for phone numbers that follows the pattern (888) 888-8888
    /// </summary>
    [System.Serializable]
    public class TMP_PhoneNumberValidator : TMP_InputValidator
    {
        override public char Validate(ref string text, ref int pos, char ch)
        {
            // Logs on every call, whether the character is a digit or not.
            Debug.Log("Trying to validate...");
            // Check for valid character
            if (ch < '0' || ch > '9') return (char)0;

            // Only the current length matters; pos is overwritten and never read.
            int length = text.Length;

            // Every case up to length sets pos, but only the case equal to length appends, so pos
            // ends at that case's value. At length 14 or more, nothing is appended and pos ends at
            // 14.
            for (int i = 0; i < length + 1; i++)
            {
                switch (i)
                {
                    case 0:
                        // Empty text: '5' becomes "(5" with the caret at 2.
                        if (i == length) text = "(" + ch;
                        pos = 2;
                        break;
                    case 1:
                        if (i == length) text += ch;
                        pos = 2;
                        break;
                    case 2:
                        if (i == length) text += ch;
                        pos = 3;
                        break;
                    case 3:
                        // The third digit closes the area code: "(12" plus '3' gives "(123) " with
                        // the caret at 6.
                        if (i == length) text += ch + ") ";
                        pos = 6;
                        break;
                    case 4:
                        // Lengths 4 and 5 add whichever part of ") " is missing before the digit.
                        if (i == length) text += ") " + ch;
                        pos = 7;
                        break;
                    case 5:
                        if (i == length) text += " " + ch;
                        pos = 7;
                        break;
                    case 6:
                        if (i == length) text += ch;
                        pos = 7;
                        break;
                    case 7:
                        if (i == length) text += ch;
                        pos = 8;
                        break;
                    case 8:
                        // The sixth digit adds the dash: "(123) 45" plus '6' gives "(123) 456-"
                        // with the caret at 10.
                        if (i == length) text += ch + "-";
                        pos = 10;
                        break;
                    case 9:
                        // Text of length 9 lacks the dash, so the dash goes in before the digit.
                        if (i == length) text += "-" + ch;
                        pos = 11;
                        break;
                    case 10:
                        if (i == length) text += ch;
                        pos = 11;
                        break;
                    case 11:
                        if (i == length) text += ch;
                        pos = 12;
                        break;
                    case 12:
                        if (i == length) text += ch;
                        pos = 13;
                        break;
                    case 13:
                        if (i == length) text += ch;
                        pos = 14;
                        break;
                }
            }

            return ch;
        }
    }
    #endregion
}
