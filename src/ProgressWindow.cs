using UnityEngine;

/// <summary>
/// The window that shows how a search or a download goes.
/// </summary>
public class ProgressWindow : MonoBehaviour
{
	public UILabel titleLabel;
	public UILabel contentLabel;

	public void SetText(string title, string content)
	{
		titleLabel.text = title;
		contentLabel.text = content;
	}

	public void Open()
	{
		gameObject.SetActive(true);
	}

	public void Close()
	{
		gameObject.SetActive(false);
	}
}
