/*
 * Lets the player paint over this object's sprite with the mouse. Start copies the sprite's
 * texture into a new Texture2D, shows a sprite built on that copy, and caches the collider's world
 * bounds. Each press or drag maps the pointer through those bounds to a pixel and, if the square
 * around it holds any pixel with nonzero alpha, sets every such pixel inside the circle of the
 * given radius to paintColor.
 */
using UnityEngine;


 [RequireComponent (typeof (BoxCollider2D))]
public class PaintingTexture : MonoBehaviour 
{
	/// <summary>
	/// Half-width of the square search window and radius of the circle painted inside it.
	/// </summary>
	[SerializeField]
	private int radius;
	[SerializeField]
	private Color paintColor;
	
	private SpriteRenderer m_SpriteRenderer;
	
	private Texture2D texture;
	
	private Vector2 mouseClickPosition;
	
	private Vector2 size;
	
	private Collider2D m_collider2D;
	
	private float width;
	private float height;
	private float left;
	private float right;
	private float top;
	private float bot;
	
	private int x;
	private int y;
	
	private int startX;
	private int startY;
	private int finishX;
	private int finishY;
	
	private int currentResultPixels;
	
	private void Start()
	{
		m_SpriteRenderer = GetComponent<SpriteRenderer>();	
		m_collider2D = GetComponent<Collider2D>();
		
		CreateNewTexture();
		SpriteSize();
	}
	
	private void CreateNewTexture()
	{
		// Edits go to a new texture, so SetPixel never writes into the sprite's source texture;
		// the replacement sprite is centred on its pivot.
		Texture2D currentTexture  = m_SpriteRenderer.sprite.texture;
		texture = new Texture2D(currentTexture.width, currentTexture.height);
		texture.SetPixels(currentTexture.GetPixels());
		size = new Vector2(currentTexture.width, currentTexture.height);
			
		m_SpriteRenderer.sprite = Sprite.Create(texture, new Rect(Vector2.zero, new Vector2(size.x, size.y)), new Vector2(0.5f, 0.5f));
		
		Color color = Color.white;
		int count = 0;
		for(int i = 0; i < currentTexture.width; i++)
		{
			for(int j = 0; j < currentTexture.height; j++)
			{
				if(texture.GetPixel(i, j).a > 0)
				{
					count++;
				}
			}
		}
		texture.Apply();
	}
	
	private void SpriteSize()
	{
		width = m_collider2D.bounds.size.x;
		height = m_collider2D.bounds.size.y;
		
		left = m_collider2D.bounds.center.x - width/2;
		right = m_collider2D.bounds.center.x + width/2;
		top = m_collider2D.bounds.center.y + height/2;
		bot = m_collider2D.bounds.center.y - height/2;
	}
	
	private void OnMouseDown()
	{
		ChangeTexture();
	}
	
	private void OnMouseDrag()
	{
		ChangeTexture();
	}
	
	private bool ChekColorOfGroupPixels()
	{
		// The window fields set here are reused by ChangeGroupPixels, so this must run first. The
		// end bounds are exclusive: radius 3 at x = 10 scans columns 7 to 12.
		startX = x - radius;
		startY = y - radius;
		finishX = x + radius;
		finishY = y + radius;
		if(startX < 0) startX = 0;
		if(startY <0) startY = 0;
		if(finishX > texture.width) finishX = texture.width;
		if(finishY > texture.height) finishY = texture.height;
		
		Color _color;
		for(int i = startX; i < finishX; i++)
		{
			for(int j = startY; j < finishY; j++)
			{
				_color = texture.GetPixel(i, j);
				if(_color.a > 0)
				{
					return true;
				}
			}
		}
		return false;
	}
	
	private void ChangeGroupPixels()
	{
		float tempX = radius*1f;
		float tempY = radius*1f;
		for(int i = startX; i < finishX; i++)
		{
			for(int j = startY; j < finishY; j++)
			{
				// Keeps only pixels inside the circle: with radius 5, offset (3, 4) gives 9/25 +
				// 16/25 = 1, which still counts.
				if(((i - x) * (i - x))/(tempX*tempX) +(((j - y) * (j - y))/(tempY*tempY)) <= 1 && ChekColorOfPixel(texture.GetPixel(i, j)))
				{
					texture.SetPixel(i, j, paintColor);
					currentResultPixels++;
				}
			}
		}
	}
	
	private bool ChekColorOfPixel(Color _color)
	{
		if(_color.a > 0)
			return true;
		return false;
	}
	
	private void ChangeTexture()
	{
		mouseClickPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		// Scales the world offset from the left edge to pixels: 256 pixels over bounds -1 to 1
		// with the pointer at 0 gives 128 * 1 = 128, minus 1 = 127.
		x = Mathf.RoundToInt(texture.width/(right - left) * (mouseClickPosition.x - left)) - 1;
		y = Mathf.RoundToInt(texture.height/(top - bot) * (mouseClickPosition.y - bot)) - 1;
		
		// Dragging past the collider edge yields indices outside the texture, so they are pinned
		// to the nearest valid pixel.
		if(x < 0) x = 0;
		if(y < 0) y = 0;
		if(x >= texture.width) x = texture.width - 1;
		if(y >= texture.height) y = texture.height - 1;

		if(ChekColorOfGroupPixels())
		{
			ChangeGroupPixels();
			texture.Apply();
		}
	}
}
