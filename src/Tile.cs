/*
 * Draws one domino tile from stacked sprite layers. It dims or restores all layers together,
 * orders them by board row, swaps in single-tile sprites, and switches between a question face and
 * the face showing its dots. The white-pattern layer and the white-count text are optional and are
 * checked before use.
 */
using UnityEngine;
using UnityEngine.UI;

public class Tile : MonoBehaviour
{
	public Text textNumDots;
	public Text textBlockID;

	public int numDots;

	public int numDotsTemp;

	public int blockIndex;

	public GameObject questionPrefab;

	public GameObject layerShadow;
	public GameObject layerColor;
	public GameObject layerTransparent;
	public GameObject layerNumDots;
	public GameObject layerWhitePattern;

	public Canvas canvasTextNumWhite;
	public Text textNumWhite;

	public SpriteRenderer layerRendererShadow;
	public SpriteRenderer layerRendererColor;
	public SpriteRenderer layerRendererTransparent;
	public SpriteRenderer layerRendererNumDots;
	public SpriteRenderer layerRendererWhitePattern;

	public GameObject layerQuestion;

	void Start()
	{
		UpdateTextNumWhite();
	}

	public void UpdateTextNumWhite()
	{
		if (textNumWhite)
		{
			// Shows the shared white-tile count from Board, not a per-tile value.
			textNumWhite.text = Board.numWhiteTiles.ToString();
		}
	}

	void Update()
	{
		
	}

	public void SetAlpha()
	{
		float desireAlpha = 0.3921569f;
		SetAlpha(desireAlpha);
	}

	public void RemoveAlpha()
	{
		float desireAlpha = 1f;
		SetAlpha(desireAlpha);
	}

	private void SetAlpha(float alpha)
	{
		Color _color = layerRendererShadow.color;
		_color.a = alpha;
		layerRendererShadow.color = _color;

		_color = layerRendererColor.color;
		_color.a = alpha;
		layerRendererColor.color = _color;

		_color = layerRendererTransparent.color;
		_color.a = alpha;
		layerRendererTransparent.color = _color;

		_color = layerRendererNumDots.color;
		_color.a = alpha;
		layerRendererNumDots.color = _color;

		// The white-pattern layer and the count text may be absent, so each is tested before its
		// alpha is changed.
		if (layerRendererWhitePattern)
		{
			_color = layerRendererWhitePattern.color;
			_color.a = alpha;
			layerRendererWhitePattern.color = _color;
		}

		if (textNumWhite)
		{
			_color = textNumWhite.color;
			_color.a = alpha;
			textNumWhite.color = _color;			
		}
	}

	public void UpdateSortingOrder(int row)
	{
		// Each row gets a band of sorting orders so that later rows draw above earlier ones. In
		// Following the band is 5 wide: row 2 uses 10 to 14 and row 3 starts at 15. The shadow
		// layer keeps its own order.
		int sortingRatio = 3;
		if (GameController.gameMode == GameController.GameMode.Following)
		{
			sortingRatio = 5;
		}

		layerRendererColor.sortingOrder = row * sortingRatio;
		layerRendererTransparent.sortingOrder = row * sortingRatio + 1;
		layerRendererNumDots.sortingOrder = row * sortingRatio + 2;

		if (layerRendererWhitePattern)
		{
			layerRendererWhitePattern.sortingOrder = row * sortingRatio + 3;
		}

		if (canvasTextNumWhite)
		{
			canvasTextNumWhite.sortingOrder = row * sortingRatio + 4;
		}
		
	}

	public void UpdateSpriteToOneTile()
	{
		string folder = "Dominos/One";
		Sprite colorSprite = Resources.Load<Sprite>(folder + "/bg_" + 1);
		// If a sprite fails to load, the current one stays in place.
		if (colorSprite != null)
		{
			layerRendererColor.sprite = colorSprite;
		}

		Sprite transparentSprite = Resources.Load<Sprite>(folder + "/transparent_" + 1);
		if (transparentSprite != null)
		{
			layerRendererTransparent.sprite = transparentSprite;
		}

		Sprite shadowSprite = Resources.Load<Sprite>(folder + "/shadow_" + 1);
		if (shadowSprite != null)
		{
			layerRendererShadow.sprite = shadowSprite;
		}
	}

	public void SetToQuestionStatus()
	{
		layerNumDots.SetActive(false);
		layerRendererColor.color = Utilities.hexToColor("#bd4750");
		layerQuestion = Instantiate(questionPrefab) as GameObject;
		layerQuestion.transform.parent = transform;
		layerQuestion.transform.localScale = Vector3.one;
		layerQuestion.transform.localPosition = Vector3.zero;
	}

	public void SetToNormalStatus()
	{
		layerNumDots.SetActive(true);
		// Restores the colour picked by dot count from Block.colors and removes the question
		// overlay. This needs layerQuestion, which SetToQuestionStatus creates.
		layerRendererColor.color = Block.colors[numDots];
		layerQuestion.SetActive(false);
		Destroy(layerQuestion);
		layerQuestion = null;
	}
}
