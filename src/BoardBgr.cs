/*
 * Holds references to the board and a cover object; Start and Update are empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoardBgr : MonoBehaviour
{
	private Board boardMono;
	public GameObject boardObject;
	public GameObject coverObject;
	private GameObject canvasMenu;
	private Text textNumWhite;

	void Start ()
	{
	}

	void Update ()
	{
	}
}
