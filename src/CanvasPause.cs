/*
 * Empty component; SceneTable puts it on the pause canvas and hands it to BoxActionGame.
 */
using UnityEngine;

public class CanvasPause : MonoBehaviour
{
}
