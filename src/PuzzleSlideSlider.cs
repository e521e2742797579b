/*
 * Animates one puzzle column. A RectTransform twice the parent's height holds two blocks separated
 * by a gap and scrolls vertically by an offset on a 0–100 scale. FixedUpdate advances the offset
 * while Playing and wraps it at 100. Update sizes the blocks, sets Open when the offset lies
 * within the margin of the gap's centre, and then positions the slider. It runs in edit mode so
 * the layout shows in the editor, but the offset only advances in play mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PuzzleSlideSlider : MonoBehaviour 
{
    public float Offset
    {
        get { return _offset; }
        set { _offset = value; }
    }

    public int Speed
    {
        get { return _speed; }
        set { _speed = value; }
    }

    [SerializeField]
    [Range(0f, 100f)]
    private int _speed = 10;

    [SerializeField]
    private RectTransform _block1;

    [SerializeField]
    private RectTransform _block2;

    [Space(10)]
    [SerializeField]
    [Range(0f, 100f)]
    private float _gap;

    [SerializeField]
    [Range(0f, 100f)]
    private float _offset;

    [SerializeField]
    [Range(0f, 100f)]
    private float _margin;

    [Space(10)]
    public bool Open;
    public bool Playing;

    private RectTransform _slider;
    private RectTransform _container;

    // Use this for initialization
    void Start () 
    {
        _slider = GetComponent<RectTransform>();
        _container = transform.parent.GetComponent<RectTransform>();
    }
	
	// Update is called once per frame
	void Update () 
    {
        if (_block1 == null || _block2 == null || _slider == null || _container == null)
        {
            return;
        }

        SizeAndPositionBlocks();

        // With a gap of 20 and a margin of 5, openMin is 60, so Open holds for offsets from 55 to
        // 65 inclusive.
        float openMin = 50 + _gap * 0.5f;

        if (_offset >= openMin - _margin && _offset <= openMin + _margin)
        {
            Open = true;
        }
        else
        {
            Open = false;
        }

        SetPosition();
	}

    void FixedUpdate ()
    {
        if (Application.isPlaying && Playing)
        {
            // A speed of 10 moves the offset 2 units per fixed step, and 99 becomes 101 and wraps
            // to 1.
            _offset += _speed * 0.2f;
            if (_offset >= 100)
            {
                _offset -= 100;
            }
        }
    }

    /// <summary>
    /// The gap is a percentage of the container height. A container of 200 with a gap of 20 gives
    /// two blocks 160 tall, with the second block placed one container height below the first.
    /// </summary>
    void SizeAndPositionBlocks()
    {
        float width = _slider.sizeDelta.x;
        float containerHeight = _container.sizeDelta.y;

        float gapHeight = containerHeight / 100 * _gap;

        _block1.sizeDelta = new Vector2(width, containerHeight - gapHeight);
        _block1.anchoredPosition = new Vector2(0, 0);
        _block2.sizeDelta = new Vector2(width, containerHeight - gapHeight);
        _block2.anchoredPosition = new Vector2(0, -containerHeight);

        _slider.sizeDelta = new Vector2(width, containerHeight * 2);
    }

    /// <summary>
    /// The position moves linearly from containerHeight at offset 0 down to 0 at offset 100.
    /// </summary>
    void SetPosition()
    {
        float containerHeight = _container.sizeDelta.y;
        float offsetMovement = containerHeight / 100 * _offset;

        _slider.anchoredPosition = new Vector2(_slider.anchoredPosition.x, containerHeight - offsetMovement);
    }
}
