/*
 * Drives character behaviour as a small state machine over idle, walk and cheer states, each built
 * for one character type and advanced once per Loop call. The machine calls the current state's
 * Loop, and when isDone becomes true it picks walk with probability walkFrequency/100, or idle
 * otherwise. A tap forces cheer from outside. Every ChangeState calls Init on the state it enters,
 * so entering the same state again restarts it. The sprite classes add animation clips on top of
 * the shared timing and grid movement.
 */
using System;
using UnityEngine;

public abstract class IGardenCharacterState<T> : IGardenCharacterState where T : IGardenCharacter
{
    public abstract bool isDone
    {
        get;
    }

    protected T character;

    public IGardenCharacterState(T character)
    {
        this.character = character;
    }

    public abstract void Init();

    public abstract void Loop();
}

public abstract class IGardenCharacterStateCheer<T> : IGardenCharacterState<T>, IGardenCharacterStateCheer where T : IGardenCharacter
{
    public IGardenCharacterStateCheer(T character) : base(character)
    {
    }

    public override void Init()
    {
    }

    public override void Loop()
    {
    }
}

public abstract class IGardenCharacterStateIdle<T> : IGardenCharacterState<T>, IGardenCharacterStateIdle where T : IGardenCharacter
{
    public override bool isDone
    {
        get
        {
            // Idle ends once the timer drops below zero.
            return waitingTime < 0f;
        }
    }

    float waitingTime;
    
    public IGardenCharacterStateIdle(T character) : base(character)
    {
    }

    public override void Init()
    {
        // idleDuration's integer value is used as seconds: 3 ends the idle after a little over 3
        // seconds of deltaTime.
        waitingTime = (int)character.idleDuration;
    }

    public override void Loop()
    {
        waitingTime -= Time.deltaTime;
    }
}

public abstract class IGardenCharacterStateMachine
{
    IGardenCharacterState currentState;

    IGardenCharacterStateIdle idle;
    IGardenCharacterStateWalk walk;
    IGardenCharacterStateCheer cheer;

    float walkFrequency;

    public IGardenCharacterStateMachine(IGardenCharacterStateIdle idle, IGardenCharacterStateWalk walk, IGardenCharacterStateCheer cheer, GardenCharacterParameter.WalkFrequency walkFrequency)
    {
        this.idle = idle;
        this.walk = walk;
        this.cheer = cheer;
        // Turns a percentage into a probability: 30 gives 0.3, the chance of walking on each
        // random pick.
        this.walkFrequency = (int)walkFrequency / 100f;
        // Entering Idle here sets currentState before any Loop; a subclass may switch again in its
        // own constructor.
        ChangeState(GardenCharacterStateName.Idle);
    }

    public void Loop()
    {
        currentState.Loop();
        // Every finished state, cheer included, is followed by a random pick between walk and
        // idle.
        if (currentState.isDone)
        {
            ChangeState(GardenCharacterStateName.Random);
        }
    }

    public void ChangeState(GardenCharacterStateName name)
    {
        // Init runs even when the state does not change. A name not listed here keeps the current
        // state but still restarts it.
        switch (name)
        {
            case GardenCharacterStateName.Idle:
                currentState = idle;
                break;
            case GardenCharacterStateName.Walk:
                currentState = walk;
                break;
            case GardenCharacterStateName.Cheer:
                currentState = cheer;
                break;
            case GardenCharacterStateName.Random:
                if (UnityEngine.Random.value < walkFrequency)
                {
                    currentState = walk;
                }
                else
                {
                    currentState = idle;
                }
                break;
        }
        currentState.Init();
    }
}

public abstract class IGardenCharacterStateWalk<T> : IGardenCharacterState<T>, IGardenCharacterStateWalk where T : IGardenCharacter
{
    public override bool isDone
    {
        get
        {
            // A walk also ends as soon as the next target cell is not walkable.
            return count <= 0 || !target.walkable;
        }
    }

    GardenCell target;
    int count;
    int directionX;
    int directionY;

    public IGardenCharacterStateWalk(T character) : base(character)
    {
    }

    public override void Init()
    {
        var parentCell = character.cell;
        target = parentCell;
        // count drops each time the character reaches target, the first time on the first Loop,
        // because target starts as the current cell. A walkDistance of 3 therefore ends on
        // entering the second cell beyond the start.
        count = (int)character.walkDistance;
        directionX = directionY = 0;

        // グリッドで進める方向のみ取り出す
        var candidate = new System.Collections.Generic.List<GardenCharacterParameter.Direction>();
        // LeftFront is added without a walkability check, so the list is never empty. If that way
        // is blocked, the walk ends once its first target turns out not to be walkable.
        candidate.Add(GardenCharacterParameter.Direction.LeftFront);
        if (parentCell.grid.HasWalkableCell(parentCell.column - 1, parentCell.row))
        {
            candidate.Add(GardenCharacterParameter.Direction.LeftBack);
        }
        if (parentCell.grid.HasWalkableCell(parentCell.column, parentCell.row - 1))
        {
            candidate.Add(GardenCharacterParameter.Direction.RightBack);
        }
        if (parentCell.grid.HasWalkableCell(parentCell.column + 1, parentCell.row))
        {
            candidate.Add(GardenCharacterParameter.Direction.RightFront);
        }

        // 進む方向を決定
        character.direction = candidate[UnityEngine.Random.Range(0, candidate.Count)];

        // 進める方向を算出する
        switch (character.direction)
        {
            // LeftBack steps column -1, RightFront column +1, RightBack row -1 and LeftFront row
            // +1, matching the neighbours checked above.
            case GardenCharacterParameter.Direction.LeftBack:
                directionX = -1;
                break;
            case GardenCharacterParameter.Direction.LeftFront:
                directionY = +1;
                break;
            case GardenCharacterParameter.Direction.RightBack:
                directionY = -1;
                break;
            case GardenCharacterParameter.Direction.RightFront:
                directionX = +1;
                break;
        }
    }

    public override void Loop()
    {
        // Moves walkSpeed/10 units per call, not scaled by deltaTime: a value of 20 moves 2 units
        // per call. character.Move looks up the cell again, so target advances as soon as the
        // character enters it and the path turns toward the next cell.
        if (target.walkable)
        {
            // 中心に移動してから次のグリッドを指定する
            var position = Vector2.MoveTowards(character.transform.localPosition, target.localPosition, (int)character.walkSpeed / 10f);
            character.Move(position.x, position.y);
        }

        if (character.cell == target)
        {
            target = character.cell.grid.GetCell(character.cell.column + directionX, character.cell.row + directionY);
            count--;
        }
    }
}

public class SpriteGardenCharacterStateCheer : IGardenCharacterStateCheer<SpriteGardenCharacter>
{
    public override bool isDone
    {
        get
        {
            // Cheer ends when the clip stops playing.
            return !character.isPlaying;
        }
    }

    public SpriteGardenCharacterStateCheer(SpriteGardenCharacter character) : base(character)
    {
    }

    public override void Init()
    {
        // Back-facing directions become the front direction on the same side, and direction is
        // updated so the next idle or walk starts from that facing.
        switch (character.direction)
        {
            case GardenCharacterParameter.Direction.LeftBack:
            case GardenCharacterParameter.Direction.LeftFront:
                character.direction = GardenCharacterParameter.Direction.LeftFront;
                character.Play("cheer_front_left", 1);
                break;
            case GardenCharacterParameter.Direction.RightBack:
            case GardenCharacterParameter.Direction.RightFront:
                character.direction = GardenCharacterParameter.Direction.RightFront;
                character.Play("cheer_front_right", 1);
                break;
        }
    }
}

public class SpriteGardenCharacterStateIdle : IGardenCharacterStateIdle<SpriteGardenCharacter>
{
    public SpriteGardenCharacterStateIdle(SpriteGardenCharacter character) : base(character)
    {
    }

    public override void Init()
    {
        // base.Init resets the timer first; the clip follows the direction left by the previous
        // state.
        base.Init();
        switch (character.direction)
        {
            case GardenCharacterParameter.Direction.LeftBack:
                character.Play("idle_back_left", 0);
                break;
            case GardenCharacterParameter.Direction.RightBack:
                character.Play("idle_back_right", 0);
                break;
            case GardenCharacterParameter.Direction.LeftFront:
                character.Play("idle_front_left", 0);
                break;
            case GardenCharacterParameter.Direction.RightFront:
                character.Play("idle_front_right", 0);
                break;
        }
    }
}

public class SpriteGardenCharacterStateMachine : IGardenCharacterStateMachine
{
    public SpriteGardenCharacterStateMachine(SpriteGardenCharacter character) 
        : base(new SpriteGardenCharacterStateIdle(character), new SpriteGardenCharacterStateWalk(character), new SpriteGardenCharacterStateCheer(character), character.walkFrequency)
    {
        // The base constructor has already entered Idle and run its Init; this replaces it at once
        // with a random pick.
        ChangeState(GardenCharacterStateName.Random);
    }
}

public class SpriteGardenCharacterStateWalk : IGardenCharacterStateWalk<SpriteGardenCharacter>
{
    /// <summary>
    /// Cleared by Init, so each walk starts its clip only once.
    /// </summary>
    bool isWalking;

    public SpriteGardenCharacterStateWalk(SpriteGardenCharacter character) : base(character)
    {
    }

    public override void Init()
    {
        base.Init();
        isWalking = false;
    }

    public override void Loop()
    {
        // Movement runs first, and the walk clip starts on the first call that is not already
        // done. With walkDistance 1 the first call brings count to 0, so no walk clip plays and
        // the machine moves on.
        base.Loop();
        if (isWalking || isDone)
        {
            return;
        }
        isWalking = true;
        switch (character.direction)
        {
            case GardenCharacterParameter.Direction.LeftBack:
                character.Play("walk_back_left", 0);
                break;
            case GardenCharacterParameter.Direction.LeftFront:
                character.Play("walk_front_left", 0);
                break;
            case GardenCharacterParameter.Direction.RightBack:
                character.Play("walk_back_right", 0);
                break;
            case GardenCharacterParameter.Direction.RightFront:
                character.Play("walk_front_right", 0);
                break;
        }
    }
}
