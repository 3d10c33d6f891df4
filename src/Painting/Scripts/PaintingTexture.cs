/*
 * Erases an opaque sprite where the player clicks or drags, clearing pixels in a circle around the
 * pointer. Init adds a BoxCollider2D, records the sprite's world-space rectangle, swaps the sprite
 * for one built on a private copy of its texture and counts the copy's opaque pixels. Each mouse
 * event then maps the pointer from world space to a pixel and checks the surrounding square for
 * any opaque pixel. Only if one exists does it clear the circle and upload the texture with Apply.
 * currentResultPixels counts the cleared pixels.
 */
using UnityEngine;
using Painting;

namespace Painting
{
    public class PaintingTexture : MonoBehaviour
    {
        /// <summary>
        /// Brush radius in pixels, so the checked square is 2 * value pixels wide, which is 60 for
        /// the default 30.
        /// </summary>
        public int value = 30;
        float width;
        float height;
        float left, right, top, bot;
        bool isActive = true;

        BoxCollider2D m_Collider2D;
        SpriteRenderer m_SpriteRenderer;
        Texture2D texture;
        Color color = new Color(0.95294118f, 0.5921569f, 0.19215687f, 1f);

        Vector2 mouseClickPositon;

        /// <summary>
        /// Between Init calls currentResultPixels cannot exceed countResultPixels, because a pixel
        /// is counted only when it goes from opaque to clear and is skipped after that.
        /// </summary>
        int countResultPixels;
        int currentResultPixels;

        int x;
        int y;
        int startX, startY;
        int finishX, finishY;
 
        void Start()
        {
            isActive = true;
        }

        /// <summary>
        /// Must run before any mouse event, because it creates the collider that OnMouseDown and
        /// OnMouseDrag need and sets the texture and edges they use.
        /// </summary>
        public void Init(Color _color)
        {
            gameObject.AddComponent<BoxCollider2D>();
            m_Collider2D = gameObject.GetComponent<BoxCollider2D>();

            color = _color;

            if (transform.parent != null)
            {
                // Collider size is in local units, so it is multiplied by this object's scale and
                // its parent's scale to get a world size. Scales higher up the hierarchy are not
                // included.
                width = m_Collider2D.size.x * transform.localScale.x * transform.parent.localScale.x;
                height = m_Collider2D.size.y * transform.localScale.y * transform.parent.localScale.y;
            }
            else
            {
                width = m_Collider2D.size.x * transform.localScale.x;
                height = m_Collider2D.size.y * transform.localScale.y;
            }

            left = m_Collider2D.bounds.center.x - width / 2;
            right = m_Collider2D.bounds.center.x + width / 2;
            top = m_Collider2D.bounds.center.y + height / 2;
            bot = m_Collider2D.bounds.center.y - height / 2;

            m_SpriteRenderer = gameObject.GetComponent<SpriteRenderer>();
            var _texture = m_SpriteRenderer.sprite.texture;
            // Editing a copy keeps SetPixel changes off the texture that other sprites share.
            texture = Instantiate(_texture);

            Debug.Log(_texture.width + "  " + _texture.height);

            // The new sprite has its pivot at the centre and 62 pixels per unit.
            m_SpriteRenderer.sprite = Sprite.Create(texture, new Rect(Vector2.zero, new Vector2(_texture.width, _texture.height)), new Vector2(0.5f, 0.5f), 62f);


            countResultPixels = 0;
            currentResultPixels = 0;

            for (int countx = 0; countx < _texture.width; countx++)  {
                for (int county = 0; county < _texture.height; county++)   {
                        
                    if (texture.GetPixel(countx, county).a > 0) {
                        countResultPixels++;
                    }
                }
            }

            texture.Apply();

            Debug.Log(countResultPixels);


        }


        void OnMouseDown()
        {
            Debug.Log("down");
            if (isActive)
            {
                mouseClickPositon = Camera.main.ScreenToWorldPoint(Input.mousePosition);

                // Maps world x linearly onto pixel columns. For a 256-pixel texture spanning left
                // -2 to right 2, a click at x 0 gives 256 / 4 * (0 - (-2)) = 128, and subtracting
                // 1 gives column 127. The clamps below keep clicks outside the rectangle on the
                // edge pixels.
                x = Mathf.RoundToInt(texture.width / (right - left) * (mouseClickPositon.x - (left))) - 1;
                y = Mathf.RoundToInt(texture.height / (top - bot) * (mouseClickPositon.y - bot)) - 1;

                if (x < 0)
                {
                    x = 0;
                }
                if (y < 0)
                {
                    y = 0;
                }
                if (x >= texture.width)
                {
                    x = texture.width - 1;
                }
                if (y >= texture.height)
                {
                    y = texture.height - 1;
                }

                if (ChekColorOfGroupPixels())
                {
                    ChangeGroupPixels();

                    texture.Apply();
                }
            }
        }
        /// <summary>
        /// Repeats the OnMouseDown mapping every frame while a drag that began on this collider
        /// continues.
        /// </summary>
        void OnMouseDrag()
        {
            if (isActive)
            {

                mouseClickPositon = Camera.main.ScreenToWorldPoint(Input.mousePosition);

                x = Mathf.RoundToInt(texture.width / (right - left) * (mouseClickPositon.x - (left))) - 1;
                y = Mathf.RoundToInt(texture.height / (top - bot) * (mouseClickPositon.y - bot)) - 1;


                if (x < 0)
                {
                    x = 0;
                }
                if (y < 0)
                {
                    y = 0;
                }
                if (x >= texture.width)
                {
                    x = texture.width - 1;
                }
                if (y >= texture.height)
                {
                    y = texture.height - 1;
                }

                if (ChekColorOfGroupPixels())
                {
                    ChangeGroupPixels();

                    texture.Apply();
                }
            }
        }

        bool ChekColorOfGroupPixels()
        {

            // The square's bounds are clipped to the texture. The finish values are exclusive, so
            // they are clipped to width and height rather than width - 1.
            startX = x - value;
            startY = y - value;
            finishX = x + value;
            finishY = y + value;

            if (startX < 0)
            {
                startX = 0;
            }
            if (startY < 0)
            {
                startY = 0;
            }
            if (finishX > texture.width)
            {
                finishX = texture.width;
            }
            if (finishY > texture.height)
            {
                finishY = texture.height;
            }


            Color _color;

            for (int i = startX; i < finishX; i++)
            {
                for (int j = startY; j < finishY; j++)
                {

                    _color = texture.GetPixel(i, j);

                    // Returns at the first opaque pixel, so an area that is already clear is
                    // skipped without SetPixel or Apply.
                    if (_color.a > 0)
                    {
                        return true;
                    }

                }
            }

            return false;
        }

        void ChangeGroupPixels()
        {
            startX = x - value;
            startY = y - value;
            finishX = x + value;
            finishY = y + value;

            if (startX < 0)
            {
                startX = 0;
            }
            if (startY < 0)
            {
                startY = 0;
            }
            if (finishX > texture.width)
            {
                finishX = texture.width;
            }
            if (finishY > texture.height)
            {
                finishY = texture.height;
            }

            for (int i = startX; i < finishX; i++)
            {
                for (int j = startY; j < finishY; j++)
                {
                    // Keeps only the circle of radius value inside the square. With value 30, the
                    // pixel 30 left of centre passes (900 ≤ 900), but the pixel 30 to the right
                    // lies outside the exclusive bound.
                    if (((x - i) * (x - i) + (y - j) * (y - j) <= value * value) && ChekColorOfPixel(texture.GetPixel(i, j)))
                    {
                        texture.SetPixel(i, j, Color.clear);

                        currentResultPixels++;
                    }
                }
            }

        }

        bool ChekColorOfPixel(Color _color)
        {
            if (_color.a > 0f)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
