/*
 * Follows keyboard input through the Code key sequence and calls SuccessCallback when it is
 * complete, then either removes itself or starts over.
 */
using System;
using UnityEngine;

public sealed class CheatCode : MonoBehaviour
{
    private int _index;

    public string[] Code { get; set; }
    public string Description { get; set; }
    public bool DestroyAfterUnlock = true;
    public Action SuccessCallback { get; set; }

    private void Update()
    {
        if (_index > -1)
        {
            if (Input.anyKeyDown)
            {
                // Key names are lowercased for Input.GetKeyDown. A wrong key resets progress to 0
                // and does not count as a first step, even when it matches Code[0].
                if (Input.GetKeyDown(Code[_index].ToLower()))
                {
                    _index++;
                }
                else
                {
                    _index = 0;
                }
            }

            // The action is validated every time the code sequence is entered.
            if (_index == Code.Length)
            {
                SuccessCallback();

                if (DestroyAfterUnlock)
                {
                    Destroy(this);
                } 
                else
                {
                    _index = 0;
                }
            }
        }
    }
}
