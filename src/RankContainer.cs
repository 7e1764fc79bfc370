/*
 * Writes one leaderboard row's rank, name and score into three tk2d text meshes, which must be
 * assigned in the scene.
 */
using UnityEngine;

/// <summary>
/// A leaderboard row on screen.
/// </summary>
public class RankContainer : MonoBehaviour
{
	[SerializeField]
	private tk2dTextMesh rankText;
	[SerializeField]
	private tk2dTextMesh nameText;
	[SerializeField]
	private tk2dTextMesh scoreText;

	public void setContainerContents(int rank, string name, int score, string pic)
	{
		rankText.text = rank.ToString();
		nameText.text = name;
		scoreText.text = score.ToString();
	}
}
