/*
 * Shows a "flame" animation at a cell and flies it towards successive target cells. Play resets
 * count to 10 and leaves the flame idle. Each Move aims it at a new cell, decrements count and
 * starts travel. Loop advances it until it arrives, and Stop zeroes count and halts it.
 */
using UnityEngine;

public class RainbowFireEffect : IPuzzleEffect
{
    private Script_SpriteStudio_Root root;

    public PuzzleCell to { get; private set; }

    public int count { get; private set; }

    public bool isPlaying { get; private set; }

    public void Init(Script_SpriteStudio_Root root)
    {
        this.root = root;
        this.Release();
    }

    public void Play(PuzzleCell cell)
    {
        this.root.transform.localPosition = new Vector3(cell.localPosition.x, cell.localPosition.y, PuzzleLayer.Skill2Order);
        root.AnimationPlay(root.IndexGetAnimation("flame"), 0);
        this.root.gameObject.SetActive(true);
        this.count = 10;
        this.isPlaying = false;
    }

    public void Move(PuzzleCell to)
    {
        this.to = to;
        this.count--;
        this.isPlaying = true;
        this.root.transform.localRotation = Quaternion.identity;
        // The rotation is recomputed from the flame's current position, not from the start cell,
        // and is applied in world space.
        this.root.transform.Rotate(0f, 0f, Mathf.Atan2(to.localPosition.y - this.root.transform.localPosition.y, to.localPosition.x - this.root.transform.localPosition.x) * Mathf.Rad2Deg, Space.World);
    }

    public void Stop()
    {
        this.count = 0;
        this.isPlaying = false;
    }

    public void Loop()
    {
        if (!this.isPlaying)
        {
            return;
        }
        // The flame moves 33 units per call. A target 100 units away is reached on the fourth
        // Loop, which is the first time less than 1 unit remains.
        Vector2 pos = Vector2.MoveTowards(this.root.transform.localPosition, to.localPosition, 33f);
        this.root.transform.localPosition = new Vector3(pos.x, pos.y, PuzzleLayer.Skill2Order);
        if (Vector2.Distance(this.root.transform.localPosition, to.localPosition) < 1f)
        {
            this.isPlaying = false;
        }
    }

    public void Release()
    {
        this.root.gameObject.SetActive(false);
    }
}
