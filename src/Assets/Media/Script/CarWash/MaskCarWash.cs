/*
 * Erasable overlay for one layer of dirt or foam. A mask camera renders into a RenderTexture,
 * which the dust renderer's material uses as _MaskTex. While washing is on, each touch-down inside
 * the dust's bounds is mapped to a spot on a 110×110 grid, and OnPostRender stamps the eraser
 * material there. After each stamp the pixels are read back. Once the share with non-zero alpha
 * reaches percent_to_show, the dust fades to zero over showing_time and CleaningEnd fires with the
 * type name. StartMask must run first, because Init captures the bounds and the texture and
 * schedules the clear.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class MaskCarWash : MonoBehaviour
{
    /// <summary>
    /// The enum value's name is the string CleaningEnd passes: "dirt" or "foam".
    /// </summary>
    public enum maskType { dirt, foam }

    [Header("Choose Type!")]
    public maskType type;
    /// <summary>
    /// Scene camera used to turn touch positions into world points; it is separate from mask_camera
    /// on this object.
    /// </summary>
    [SerializeField]
    private Camera camera;
    public GameObject dust;
    public Material eraser_material;
    public Action<string> CleaningEnd;

    private Transform pointToPaint;
    private Camera mask_camera;
    /// <summary>
    /// Set by Init so that the next OnPostRender clears the mask texture to transparent before any
    /// stamp.
    /// </summary>
    private bool clear_gl = false;
    private Rect screen_rect;
    /// <summary>
    /// Grid position of a pending stamp; null means nothing is stamped.
    /// </summary>
    private Vector2? newHolePosition;
    private int width;
    private int height;
    /// <summary>
    /// Fraction from 0 to 1 of the grid that must read as erased before the fade starts.
    /// </summary>
    private float percent_to_show;
    private bool image_shown = false;
    private bool image_showing = false;
    private float cur_time = 0;
    private RenderTexture render_texture;
    private Texture2D textureClone;
    private Renderer dustRenderer;
    /// <summary>
    /// Length of the dust fade, in seconds.
    /// </summary>
    private float showing_time = 1f;
    private bool washing = false;

    public delegate void StartMaskAction(MaskCarWash mask);
    public static event StartMaskAction OnMaskStart;

    public Transform PointToPaint
    {
        get
        {
            return pointToPaint;
        }

        set
        {
            pointToPaint = value;
        }
    }

    public Camera Camera
    {
        set { camera = value; }
    }

    public bool IsImageShown
    {
        get
        {
            return image_shown;
        }
    }

    private void Awake()
    {
        mask_camera = GetComponent<Camera>();

        dustRenderer = dust.GetComponent<Renderer>();
    }

    private void OnEnable()
    {
        EasyTouch.On_TouchDown += OnClick;
    }

    private void OnDisable()
    {
        EasyTouch.On_TouchDown -= OnClick;
    }

    [ContextMenu("StartMask")]
    public void StartMask()
    {
        Init();
        // 70% of the grid must be erased. Width and height set both the grid that touches map to
        // and the size, in pixels, of the read-back area.
        SetPercentToShow(.7f);

        height = 110;
        width = 110;

        if (OnMaskStart != null)
            OnMaskStart(this);
    }

    [ContextMenu("Testing")]
    private void Testing()
    {
        washing = true;
    }

    public void Init()
    {
        mask_camera.enabled = true;

        render_texture = mask_camera.targetTexture;

        Bounds bounds = dustRenderer.bounds;

        screen_rect.x = bounds.min.x;
        screen_rect.y = bounds.min.y;
        screen_rect.width = bounds.size.x;
        screen_rect.height = bounds.size.y;

        dustRenderer.material.SetFloat("_Alpha", 1f);
        dustRenderer.material.SetTexture("_MaskTex", render_texture);

        image_showing = false;
        image_shown = false;
        clear_gl = true;

        newHolePosition = null;
    }

    public void Release()
    {
        mask_camera.enabled = false;
        image_showing = false;
        image_shown = false;
    }

    public void SetPercentToShow(float value)
    {
        percent_to_show = value;
    }

    public void ShowImage()
    {
        image_showing = true;
        image_shown = false;
        cur_time = 0;
    }

    public void OnClick(Gesture gesture)
    {
        newHolePosition = null;

        // Touches count only while washing is on and before the fade has begun.
        if (washing && !image_showing && !image_shown)
        {
            // The touch is tested in world space against the dust bounds that Init captured.
            Vector2 world_position = camera.ScreenToWorldPoint(gesture.position);
            Rect screenRect = screen_rect;

            if (screenRect.Contains(world_position))
            {
                // Maps the point into grid coordinates. For example, a touch at a quarter of the
                // bounds' width and half of its height gives (27.5, 55) on the 110 grid.
                newHolePosition = new Vector2(
                                        width * ((world_position.x - screenRect.xMin) / screenRect.width),
                                        height * ((world_position.y - screenRect.yMin) / screenRect.height)
                );
            }
        }
    }

    public void Update()
    {
        if (image_showing)
        {
            cur_time += Time.deltaTime;

            // Alpha falls linearly from 1 to 0; with showing_time at 1 s, it is 0.75 after 0.25 s.
            dustRenderer.material.SetFloat("_Alpha", Mathf.Lerp(1f, 0f, cur_time / showing_time));

            if (cur_time >= showing_time)
            {
                image_showing = false;
                image_shown = true;

                if (CleaningEnd != null)
                    CleaningEnd(type.ToString());
            }
        }
    }

    /// <summary>
    /// Share of grid pixels with non-zero alpha in the read-back texture; for example, 8470 of
    /// 12100 pixels gives 0.7.
    /// </summary>
    private float CleaningPercent(Texture2D texture)
    {
        float maskScr = 0;

        for (int width = 0; width < this.width; width++)
        {
            for (int height = 0; height < this.height; height++)
            {
                if (texture.GetPixel(width, height).a != 0)
                    maskScr++;
            }
        }

        return maskScr / (this.width * this.height);
    }

    /// <summary>
    /// Unity calls this after mask_camera renders, so the GL drawing below lands in the camera's
    /// target texture.
    /// </summary>
    public void OnPostRender()
    {
        if (!image_shown && !image_showing)
        {
            if (clear_gl)
            {
                clear_gl = false;
                GL.Clear(false, true, new Color(0f, 0f, 0f, 0f));
            }

            if (newHolePosition != null)
            {
                // Stamps the eraser at the pending spot, then tests coverage on a read-back copy.
                Texture2D maskTexture = CutHole(new Vector2(width, height), (Vector2)newHolePosition);
                if (CleaningPercent(maskTexture) >= percent_to_show)
                    ShowImage();
                // A read-back texture is created for each stamp, so it is destroyed here after the
                // test.
                Destroy(maskTexture);
            }
        }
    }

    private Texture2D CutHole(Vector2 imageSize, Vector2 imageLocalPosition)
    {
        Rect drawRect = new Rect(0f, 0f, 1f, 1f);
        // Eraser quad in normalised 0–1 coordinates, centred on the spot and sized by the eraser
        // texture relative to the grid. For example, a 22-pixel eraser at (55, 55) covers 0.4 to
        // 0.6 on each axis.
        Rect uv = new Rect(
        (imageLocalPosition.x - 0.5f * eraser_material.mainTexture.width) / imageSize.x,
        (imageLocalPosition.y - 0.5f * eraser_material.mainTexture.height) / imageSize.y,
        eraser_material.mainTexture.width / imageSize.x,
        eraser_material.mainTexture.height / imageSize.y
    );
        GL.PushMatrix();
        // LoadOrtho makes the 0–1 quad coordinates span the whole render target.
        GL.LoadOrtho();

        for (int i = 0; i < eraser_material.passCount; i++)
        {
            eraser_material.SetPass(i);
            GL.Begin(GL.QUADS);
            GL.Color(Color.white);
            GL.TexCoord2(drawRect.xMin, drawRect.yMax); GL.Vertex3(uv.xMin, uv.yMax, 0f);
            GL.TexCoord2(drawRect.xMax, drawRect.yMax); GL.Vertex3(uv.xMax, uv.yMax, 0f);
            GL.TexCoord2(drawRect.xMax, drawRect.yMin); GL.Vertex3(uv.xMax, uv.yMin, 0f);
            GL.TexCoord2(drawRect.xMin, drawRect.yMin); GL.Vertex3(uv.xMin, uv.yMin, 0f);
            GL.End();
        }

        GL.PopMatrix();
        // ReadPixels reads from the active RenderTexture, so the mask texture is made active for
        // the read and reset to null afterwards.
        RenderTexture.active = render_texture;

        Texture2D texture = new Texture2D(width, height);
        texture.ReadPixels(new Rect(0f, 0f, width, height), 0, 0);
        texture.Apply(false);
        texture.Compress(false);
        RenderTexture.active = null;
        return texture;
    }

    /// <summary>
    /// Called by the sponge and the water on touch start and end; the washing flag gates OnClick.
    /// </summary>
    public void Switch(bool state)
    {
        washing = state;
    }
}
