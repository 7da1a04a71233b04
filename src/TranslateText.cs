/*
 * Translates the sibling Text once, then removes this component.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public sealed class TranslateText : MonoBehaviour
{
	public string key;

	private void Start()
	{
		var text = GetComponent(typeof(Text)) as Text;
		// Empty key: the current text serves as key.
		text.text = Translation.Get((key != string.Empty) ? key : text.text);
		Destroy(this);
	}
}
