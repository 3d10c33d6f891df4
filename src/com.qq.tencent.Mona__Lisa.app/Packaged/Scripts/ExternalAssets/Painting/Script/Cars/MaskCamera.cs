/*
 * Runs a rub-to-reveal effect on a dust sprite. This camera renders into a mask render texture
 * that the dust material reads as _MaskTex, and each touch stamps the eraser material into that
 * mask at the paint point. After each stamp the mask is read back and its covered pixels are
 * counted against the current car texture. Once the share reaches the threshold from SetTexture,
 * the dust fades over a second and CleaningEnd fires. A contour sprite can also be shown as a
 * white, pulsing outline until spraying starts.
 */
using System;
using System.IO;
using DG.Tweening;
using Painting;
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class MaskCamera : MonoBehaviour
{
    [SerializeField]
    private Camera camera;
    [SerializeField]
    private SpriteRenderer m_SpriteContur;
    public GameObject dust;
    public Material eraser_material;
    public Material eraser_materialpainting;
    [SerializeField]
    private Texture2D m_MinicarTexture;
    [SerializeField]
    private Texture2D m_PickupTexture;
    [SerializeField]
    private Texture2D m_SedanTexture;
    [SerializeField]
    private Texture2D[] m_Car1;
    [SerializeField]
    private Texture2D[] m_Car2;
    [SerializeField]
    private Texture2D[] m_Car3;
    [SerializeField]
    private Texture2D[] m_Car4;
    private Texture2D m_CurrentTexture;
    [SerializeField]
    private Sprite[] m_CarContur1;
    [SerializeField]
    private Sprite[] m_CarContur2;
    [SerializeField]
    private Sprite[] m_CarContur3;
    [SerializeField]
    private Sprite[] m_CarContur4;
    private Sprite m_CurrentConturTexture;
    private int m_CurrentCountPixels;
    private Transform pointToPaint;
    private Camera mask_camera;
    private bool clear_gl;
    private Rect screen_rect;
    /// <summary>
    /// The mask-pixel point to stamp next; null means nothing to draw.
    /// </summary>
    private Vector2? newHolePosition;
    /// <summary>
    /// width and height give the mask read-back size in pixels; Start sets both to 110.
    /// </summary>
    private int width;
    private int height;
    /// <summary>
    /// The share of target pixels, from 0 to 1, that must be covered before the dust fades.
    /// </summary>
    private float percent_to_show;
    private bool image_shown;
    private bool image_showing = false;
    private float cur_time;
    /// <summary>
    /// Length of the dust fade, in seconds.
    /// </summary>
    private float showing_time = 1;
    private RenderTexture render_texture;
    private Texture2D textureClone;
    private Renderer dustRenderer;
    public PaintingTexture m_PaintingTexture;
    public Action CleaningEnd;
    public Transform PointToPaint
    {
        get { return pointToPaint; }
        set { pointToPaint = value; }
    }
    public Color color;
    public int index;
    public Camera Camera { set { camera = value; } }
    public bool IsImageShown { get { return image_shown; } }
    private bool painting;
    public Painting.SprayController m_Spray;
    public RenderTexture[] Masks;
    private void Awake()
    {
        mask_camera = this.GetComponent<Camera>();
        dustRenderer = dust.GetComponent<Renderer>();
        // Fetched here because OnEnable, which runs after Awake, subscribes to its Spraying event.
        m_Spray = GameManagerBase<Painting.GameManager>.Instance.GetSpray();
    }

    void OnEnable()
    {      
        EasyTouch.On_TouchDown += OnClick;
        m_Spray.Spraying += ResetAnimationScale;
    }

    void OnDisable()
    {      
        EasyTouch.On_TouchDown -= OnClick;
        m_Spray.Spraying -= ResetAnimationScale;
    }

    private float m_Scale;
    private float m_Step;
    private bool isScale = false;

    void Start()
    {
        // Init runs first. It does not use width and height, which are needed only once touches
        // and rendering start.
        Init();
        height = 110;
        width = 110;
    }
    
    public void ResetAnimationScale()
    {
        // Acts only while the contour pulses. A spray hides the contour one second later and
        // unsubscribes, so later sprays do nothing; OnEnable subscribes again.
        if (isScale)
        {
            Invoke("HideContur", 1f);
            m_Spray.Spraying -= ResetAnimationScale;
        }
    }




    /// <summary>
    /// Dumps alpha maps into Settings/file.ini under the working directory, clearing the file
    /// first. Each row is written as 1 for opaque and 0 for transparent, top row first. The blocks
    /// are texture, then pixels opaque in both textures, then _texture2, separated by blank lines.
    /// The last two blocks are sized by texture and are skipped when _texture2 is null.
    /// </summary>
    public void PrintTexture(Texture2D texture, Texture2D _texture2)
    {
        Texture2D texture2D = m_MinicarTexture;
        var path = "Settings/file.ini";
        if (!Directory.Exists("Settings"))
        {
            Directory.CreateDirectory("Settings");
        }

        if (!File.Exists(path))
        {
            File.Create(path).Dispose();
        }
        File.WriteAllText(path, string.Empty);


        for (int i = texture.height - 1; i >= 0; i--)
        {
            string line = string.Empty;
            for (int j = 0; j < texture.width; j++)
            {
                if (texture.GetPixel(j, i).a != 0)
                {
                    line += "1";
                }
                else
                {
                    line += "0";
                }
            }

            File.AppendAllText(path, line + Environment.NewLine);

        }

        File.AppendAllText(path, string.Empty + Environment.NewLine);

        if (_texture2 != null)
        {
            for (int i = texture.height - 1; i >= 0; i--)
            {
                string line = string.Empty;
                for (int j = 0; j < texture.width; j++)
                {
                    if (_texture2.GetPixel(j, i).a != 0)
                    {
                        if (texture.GetPixel(j, i).a != 0)
                        {
                            line += "1";
                            continue;
                        }
                    }
                    line += "0";
                }

                File.AppendAllText(path, line + Environment.NewLine);

            }
        }
        File.AppendAllText(path, string.Empty + Environment.NewLine);
        File.AppendAllText(path, string.Empty + Environment.NewLine);
        if (_texture2 != null)
        {
            for (int i = texture.height - 1; i >= 0; i--)
            {
                string line = string.Empty;
                for (int j = 0; j < texture.width; j++)
                {
                    if (_texture2.GetPixel(j, i).a != 0)
                    {
                        line += "1";
                    }
                    else
                    {
                        line += "0";
                    }
                }

                File.AppendAllText(path, line + Environment.NewLine);
            }
        }
    }

    public void ViewContur()
    {
        m_SpriteContur.sprite = m_CurrentConturTexture;
        // The sprite's texture is copied pixel by pixel into a new texture, so recoloring leaves
        // the shared asset untouched. GetPixels needs the source texture to be readable.
        var copyTexture = m_SpriteContur.sprite.texture;
        Texture2D newText = new Texture2D(copyTexture.width, copyTexture.height)  ;
        newText.SetPixels(copyTexture.GetPixels());
        Vector2 pivotValue = new Vector2(copyTexture.width, copyTexture.height);
        this.m_SpriteContur.sprite =
            Sprite.Create(newText, new Rect(Vector2.zero, new Vector2(pivotValue.x, pivotValue.y)), new Vector2(0.5f, 0.5f));
        for (int w = 0; w < copyTexture.width; w++)
        {
            for (int h = 0; h < copyTexture.height; h++)
            {
                // Every pixel with any alpha becomes opaque white and fully transparent pixels
                // stay as they are, giving a solid white silhouette.
                if (newText.GetPixel(w, h).a > 0)
                {
                    newText.SetPixel(w, h, Color.white);
                }
            }
        }
        newText.Apply();

        m_Scale = m_SpriteContur.transform.localScale.x;
        // The pulse swings 0.8% either side of the starting scale; a scale of 1.5 gives a step of
        // 0.012.
        m_Step = m_Scale * 0.008f;
        isScale = true;
        ScaleContur();
        m_SpriteContur.gameObject.SetActive(true);
    }

    public void HideContur()
    {
        Debug.Log("Hide");
        isScale = false;
        // Stops the pulse tween and restores the starting scale before hiding.
        m_SpriteContur.transform.DOKill();
        m_SpriteContur.transform.localScale = Vector3.one * m_Scale;
        m_SpriteContur.gameObject.SetActive(false);
    }

    private void ScaleContur()
    {
        if (isScale)
        {
            // Each one-second tween calls this again when it completes, so the scale rocks between
            // base plus step and base minus step until isScale goes false. From the base it goes
            // up first.
            if (m_SpriteContur.transform.localScale.x > m_Scale)
            {
                m_SpriteContur.transform.DOScale(m_Scale - m_Step, 1f).OnComplete(ScaleContur);
            }
            else
            {
                m_SpriteContur.transform.DOScale(m_Scale + m_Step, 1f).OnComplete(ScaleContur);
            }
        }
    }

    public void SetTexture(CarType _carType, int index)
    {

        // The three plain car types ignore index and set no contour, so the previous contour
        // stays. The numbered types take both texture and contour from their arrays at index.
        switch (_carType)
        {
            case CarType.miniCar:
                m_CurrentTexture = m_MinicarTexture;
                SetPercentToShow(0.9f);
                break;
            case CarType.pickup:
                m_CurrentTexture = m_PickupTexture;
                SetPercentToShow(0.8f);
                break;
            case CarType.sedan:
                m_CurrentTexture = m_SedanTexture;
                SetPercentToShow(0.86f);
                break;

            case CarType.car1:
                m_CurrentTexture = m_Car1[index];
                m_CurrentConturTexture = m_CarContur1[index];
                SetPercentToShow(0.6f);
                break;
            case CarType.car2:
                m_CurrentTexture = m_Car2[index];
                m_CurrentConturTexture = m_CarContur2[index];
                SetPercentToShow(0.6f);
                break;
            case CarType.car3:
                m_CurrentTexture = m_Car3[index];
                m_CurrentConturTexture = m_CarContur3[index];
                SetPercentToShow(0.6f);
                break;
            case CarType.car4:
                m_CurrentTexture = m_Car4[index];
                m_CurrentConturTexture = m_CarContur4[index];
                SetPercentToShow(0.6f);
                break;

        }
        // The denominator for CleaningPercent is the number of non-transparent pixels in the whole
        // reference texture.
        m_CurrentCountPixels = 0;
        for (int w = 0; w < m_CurrentTexture.width; w++)
        {
            for (int h = 0; h < m_CurrentTexture.height; h++)
            {
                if (m_CurrentTexture.GetPixel(w, h).a != 0)
                {
                    m_CurrentCountPixels++;
                }
            }
        }

        if (GameManagerBase<Painting.GameManager>.Instance.GameType == false)
        {
            // When GameType is false, the covered share is taken over the whole 110 by 110 mask,
            // which is 12100 pixels.
            m_CurrentCountPixels = 12100;
        }

    }


    /// <summary>
    /// Initializes mask camera components.It is IMPORTANT to call this method before all.
    /// </summary>
    public void Init() {
        // index chooses the mask, and the dust material samples this texture as its mask.
        mask_camera.targetTexture = Masks[index];
        Debug.Log(index);
        mask_camera.enabled = true;
        render_texture = mask_camera.targetTexture;
        // The dust sprite's world-space bounds, which OnClick checks against the world-space paint
        // point.
        var r = dustRenderer.bounds;
        screen_rect.x = r.min.x;
        screen_rect.y = r.min.y;
        screen_rect.width = r.size.x;
        screen_rect.height = r.size.y;
        if (GameManagerBase<Painting.GameManager>.Instance.GameType)
        {
            // This swap persists; later calls do not restore the earlier eraser material.
            eraser_material = eraser_materialpainting;
        }
        // Reading material gives this renderer its own material instance, so these values affect
        // only this dust sprite.
        dustRenderer.material.SetFloat("_Alpha", 1f);
        dustRenderer.material.SetColor("_Color", color);
        dustRenderer.material.SetTexture("_MaskTex", render_texture);

        image_showing = false;
        image_shown = false;
        // Makes the next OnPostRender wipe the mask to transparent, so a fresh start shows full
        // dust.
        clear_gl = true;
        newHolePosition = null;
    }
    /// <summary>
    /// Releases all mask camera's components.
    /// </summary>
    public void Release() {
        // Leaves the mask as it is; the mask is wiped only when Init runs again.
        mask_camera.enabled = false;
        image_showing = false;
        image_shown = false;
    }


    public void SetPercentToShow(float value) {
        percent_to_show = value;
    }

    public void ShowImage() {
        image_showing = true;
        image_shown = false;
        cur_time = 0;
    }

    /// <summary>
    /// The gesture's own position is not used; the stamp goes at pointToPaint. For example, x 0 in
    /// bounds from -2 to 2 maps to 110 * 2 / 4 = 55 mask pixels.
    /// </summary>
    public void OnClick(Gesture gesture)
    {
        
        newHolePosition = null;
        // Nothing is stamped while painting is off, or once the reveal has started or finished.
        if (painting && !image_showing && !image_shown)
        {
            Vector2 touchPoint = pointToPaint.position;
            var r = screen_rect;
            if (r.Contains(touchPoint))
            {
                newHolePosition = new Vector2(width * (touchPoint.x - r.xMin) / r.width, height * (touchPoint.y - r.yMin) / r.height);
            }
        }
    }
    // Update is called once per frame
    public void Update() {
        if (image_showing) {
            cur_time += Time.deltaTime;
            // Alpha falls linearly, so at 0.25 s of a 1 s fade it is 0.75.
            dustRenderer.material.SetFloat("_Alpha", Mathf.Lerp(1.0f, 0.0f, cur_time / showing_time));
            // Reached once per reveal: image_shown then blocks further stamps, and CleaningEnd is
            // raised one time.
            if (cur_time >= showing_time) {
                image_showing = false;
                image_shown = true;
                if (CleaningEnd != null)
                {
                    CleaningEnd();
                }
            }
        }
    }

    private float CleaningPercent(Texture2D texture)
    {
        float res = 0;
        for (int i = 0; i < width; i++)
        {
            for (int j = 0; j < height; j++)
            {
                // In GameType mode, a covered pixel counts only if it is also opaque at the same
                // coordinates in the reference texture; otherwise any covered pixel counts. With
                // threshold 0.6 and 5000 opaque reference pixels, 3000 matching covered pixels
                // trigger the reveal.
                if (GameManagerBase<Painting.GameManager>.Instance.GameType)
                {
                    if (texture.GetPixel(i, j).a != 0)
                    {
                        if (m_CurrentTexture.GetPixel(i, j).a != 0)
                            ++res;
                    }
                }
                else
                {
                    if (texture.GetPixel(i, j).a != 0)
                        ++res;
                }
            }
        }
        return res / m_CurrentCountPixels;
    }

    /// <summary>
    /// Called after this camera renders into its mask texture, so GL drawing here lands in the
    /// mask.
    /// </summary>
    public void OnPostRender() {

        if (!image_shown && !image_showing) {
            Texture2D texture;
            if (clear_gl) {
                clear_gl = false;
                GL.Clear(false, true, new Color(0.0f, 0.0f, 0.0f, 0.0f));
            }

            
            // newHolePosition is not cleared here, so each frame re-stamps the same spot and
            // re-measures the covered share until the next touch down.
            if (newHolePosition != null) {
                texture = CutHole(new Vector2(width, height), (Vector2)newHolePosition);
                if (CleaningPercent(texture) >= percent_to_show) {
                    ShowImage();
                }
                // Each read-back texture is freed right after measuring.
                Destroy(texture);
            }
        }
    }


    Texture2D CutHole(Vector2 imageSize, Vector2 imageLocalPosition) {
        // r covers the whole eraser texture. r2 places a quad of the eraser's pixel size, centered
        // on the stamp point, in the 0 to 1 space set by GL.LoadOrtho. For example, a 22 by 22
        // eraser at (55, 55) in a 110 mask gives x and y of 0.4 and a size of 0.2.
        var r = new Rect(0, 0, 1, 1);
        var r2 = new Rect((imageLocalPosition.x - 0.5f * eraser_material.mainTexture.width) / imageSize.x,
                          (imageLocalPosition.y - 0.5f * eraser_material.mainTexture.height) / imageSize.y,
                          eraser_material.mainTexture.width / imageSize.x,
                          eraser_material.mainTexture.height / imageSize.y);
        GL.PushMatrix();
        GL.LoadOrtho();
        // Draws the quad once per shader pass, so multi-pass eraser materials apply in full.
        for (int i = 0; i < eraser_material.passCount; ++i) {
            eraser_material.SetPass(i);
            GL.Begin(GL.QUADS);
            GL.Color(Color.white);
            GL.TexCoord2(r.xMin, r.yMax);
            GL.Vertex3(r2.xMin, r2.yMax, 0.0f);
            GL.TexCoord2(r.xMax, r.yMax);
            GL.Vertex3(r2.xMax, r2.yMax, 0.0f);
            GL.TexCoord2(r.xMax, r.yMin);
            GL.Vertex3(r2.xMax, r2.yMin, 0.0f);
            GL.TexCoord2(r.xMin, r.yMin);
            GL.Vertex3(r2.xMin, r2.yMin, 0.0f);
            GL.End();
        }
        GL.PopMatrix();
        // ReadPixels copies from the active render texture, so the mask is made active, read from
        // its lower-left corner, and then released.
        RenderTexture.active = render_texture;
        Texture2D texture = new Texture2D(width, height);
        texture.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        texture.Apply(false);
        texture.Compress(false);
        RenderTexture.active = null;
        return texture;
    }

    public void PaintingState(bool state)
    {
        // Gate for OnClick: touches stamp nothing until this is set to true.
        painting = state;
    }
}
