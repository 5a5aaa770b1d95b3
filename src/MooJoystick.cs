/*
 * Moves an on-screen stick knob from a MooClick on the same object. Each frame it reads whether a
 * finger holds the pad and where, then places innerBit there in local space within ±0.5. In free
 * mode the knob moves relative to where the finger landed and springs back on release. In
 * verticalOnly mode it tracks the finger's height minus offsetY and stays where it is when
 * released.
 */
using LitJson;
using UnityEngine;

public class MooJoystick : MonoBehaviour
{
    public MooClick myClick;
    public GameObject innerBit;
    public bool verticalOnly;
    private bool down;
    private bool lastDown;
    private float xPos;
    private float yPos;
    public float offsetX;
    public float offsetY;

    private void Start()
    {
        this.myClick = base.GetComponent<MooClick>();
    }

    /// <summary>
    /// pos works in -1..1 while the knob stores -0.5..0.5, hence the factor of two.
    /// </summary>
    public Vector2 pos
    {
        get
        {
            return new Vector2(this.xPos * 2f, this.yPos * 2f);
        }
        set
        {
            this.xPos = value.x * 0.5f;
            this.yPos = value.y * 0.5f;
        }
    }

    public void reset()
    {
        if (this.verticalOnly)
        {
            this.yPos = -0.5f;
        }
        else
        {
            this.yPos = 0f;
        }
        this.xPos = 0f;
    }

    public void unReset()
    {
        if (this.verticalOnly)
        {
            this.yPos = 0.5f;
        }
    }

    private void Update()
    {
        if ((this.myClick != null) && (this.innerBit != null))
        {
            this.down = this.myClick.anyFingersOver();
            if ((this.down && !this.lastDown) && !this.verticalOnly)
            {
                this.offsetX = this.myClick.lastXPos;
                this.offsetY = this.myClick.lastYPos;
            }
            // In free mode, movement is measured from the first touch point and tripled. A drag of
            // 0.1 of the pad width puts the knob at 0.3, and a drag of 0.2 or more pins it at 0.5.
            if (this.down && (this.lastDown || (!this.lastDown && this.verticalOnly)))
            {
                float scale = 1f;
                if (!this.verticalOnly)
                {
                    scale = 3f;
                }
                float dx = this.myClick.lastXPos - this.offsetX;
                float dy = this.myClick.lastYPos - this.offsetY;
                dx *= scale;
                dy *= scale;
                dx = Mathf.Clamp(dx, -0.5f, 0.5f);
                dy = Mathf.Clamp(dy, -0.5f, 0.5f);
                this.xPos = dx;
                this.yPos = dy;
                if (this.verticalOnly)
                {
                    this.xPos = 0f;
                }
            }
            if (!this.down && !this.verticalOnly)
            {
                // On release the offset halves each frame, 0.4 then 0.2 then 0.1, toward the
                // centre.
                this.xPos += (0f - this.xPos) / 2f;
                this.yPos += (0f - this.yPos) / 2f;
            }
            if (this.verticalOnly)
            {
                // This also turns reset's -0.5 into -0.45 on the next Update.
                this.yPos = Mathf.Clamp(this.yPos, -0.45f, 0.4f);
            }
            this.innerBit.transform.localPosition = new Vector3(this.xPos, this.yPos, this.innerBit.transform.localPosition.z);
            this.lastDown = this.down;
        }
    }
}
