/*
 * Shows one mission target's icon and remaining count. Init picks the sprite by target type and
 * subscribes exactly one handler that fits that type. A removed color piece or feather that
 * matches starts a pooled particle flying to this element, and the counter drops only when Loop
 * sees the particle arrive. Glass, mana and stone events lower the counter at once, with no
 * particle. Dispose removes the same listener that Init added. The counter is set once from
 * target.count and then only goes down, never below 0.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PuzzleMissionElement : MonoBehaviour
{
	/// <summary>
	/// Indexed by target type, from 0 for White to 9 for Stone, so all ten entries are needed.
	/// </summary>
	[SerializeField] private Sprite[]     sprites;
	[SerializeField] private Image        image;
	[SerializeField] private ImageCounter counter;
	[SerializeField] private GameObject   particlePrefab;

	private PuzzleEventManager               eventManager;
	private PuzzleMissionTarget              target;
	/// <summary>
	/// particleList holds particles in flight. particlePool holds finished particles, kept inactive
	/// for reuse.
	/// </summary>
	private List<PuzzleMissionElementParticle> particleList;
	private Stack<PuzzleMissionElementParticle> particlePool;

	public void Init(PuzzleEventManager eventManager, PuzzleMissionTarget target)
	{
		this.eventManager = eventManager;
		this.target       = target;

		particleList = new List<PuzzleMissionElementParticle>();
		particlePool = new Stack<PuzzleMissionElementParticle>();

		counter.value = target.count;

		// None, or any type not listed, gets no sprite and no listener, so the counter stays at
		// target.count.
		switch (target.type) {
		case PuzzleMissionTargetType.White:  
			image.sprite = sprites[0];
			eventManager.piece.onRemove.AddListener(OnRemoveWhitePiece);
			break;
		case PuzzleMissionTargetType.Pink:   
			image.sprite = sprites[1];
			eventManager.piece.onRemove.AddListener(OnRemovePinkPiece);
			break;
		case PuzzleMissionTargetType.Yellow: 
			image.sprite = sprites[2];
			eventManager.piece.onRemove.AddListener(OnRemoveYellowPiece);
			break;
		case PuzzleMissionTargetType.Green:  
			image.sprite = sprites[3];
			eventManager.piece.onRemove.AddListener(OnRemoveGreenPiece);
			break;
		case PuzzleMissionTargetType.Blue:   
			image.sprite = sprites[4];
			eventManager.piece.onRemove.AddListener(OnRemoveBluePiece);
			break;
		case PuzzleMissionTargetType.Black:  
			image.sprite = sprites[5];
			eventManager.piece.onRemove.AddListener(OnRemoveBlackPiece);  
			break;
		case PuzzleMissionTargetType.Feather:
			image.sprite = sprites[6];
			eventManager.piece.onRemove.AddListener(OnRemoveFeather);  
			break;
		case PuzzleMissionTargetType.Glass:
			image.sprite = sprites[7];
			eventManager.cell.onRemoveGlass.AddListener(OnRemoveGlass);  
			break;
		case PuzzleMissionTargetType.Mana:
			image.sprite = sprites[8];
			eventManager.cell.onSpreadMana.AddListener(OnSpreadMana);  
			break;
		case PuzzleMissionTargetType.Stone:
			image.sprite = sprites[9];
			eventManager.piece.onRemove.AddListener(OnRemoveStone);  
			break;
		}
	}

	/// <summary>
	/// Takes a finished particle from the pool if there is one, otherwise creates one. Only a new
	/// particle gets SetSprite, which also caches the RectTransform that p.Init needs, and only a
	/// new particle is parented. A reused particle keeps both from when it was made.
	/// </summary>
	private void InitParticle(PuzzlePiece piece)
	{
		PuzzleMissionElementParticle p;
		if (particlePool.Count > 0) {
			p = particlePool.Pop();
		} else {
			p = Instantiate(particlePrefab).GetComponent<PuzzleMissionElementParticle>();
			p.SetSprite(image.sprite);
			// With false, the particle takes its local layout under this element instead of
			// keeping its world position.
			p.transform.SetParent(transform, false);
		}
		p.Init(piece);
		particleList.Add(p);
	}

	public void Loop()
	{
		// The loop runs backwards so that RemoveAt does not skip the next particle.
		for (int i = particleList.Count - 1; i >= 0; i--) {
			var p = particleList[i];
			p.Loop();
			if (!p.isMoving) {
				particleList.RemoveAt(i);
				particlePool.Push(p);
				// The count drops when a particle lands. For example, with 5 left and 3 whites
				// removed at once, it shows 5 until they land one by one (4, 3, 2). Extra removals
				// past the goal stay at 0.
				counter.value = Mathf.Max(0, counter.value - 1);
			}
		}
	}

	/// <summary>
	/// Must run with the same target as Init. Otherwise the listener stays subscribed and keeps
	/// adding particles.
	/// </summary>
	public void Dispose()
	{
		switch (target.type) {
		case PuzzleMissionTargetType.White:  eventManager.piece.onRemove.RemoveListener(OnRemoveWhitePiece);  break;
		case PuzzleMissionTargetType.Pink:   eventManager.piece.onRemove.RemoveListener(OnRemovePinkPiece);   break;
		case PuzzleMissionTargetType.Yellow: eventManager.piece.onRemove.RemoveListener(OnRemoveYellowPiece); break;
		case PuzzleMissionTargetType.Green:  eventManager.piece.onRemove.RemoveListener(OnRemoveGreenPiece);  break;
		case PuzzleMissionTargetType.Blue:   eventManager.piece.onRemove.RemoveListener(OnRemoveBluePiece);   break;
		case PuzzleMissionTargetType.Black:  eventManager.piece.onRemove.RemoveListener(OnRemoveBlackPiece);  break;
		case PuzzleMissionTargetType.Feather:eventManager.piece.onRemove.RemoveListener(OnRemoveFeather);    break;
		case PuzzleMissionTargetType.Glass:  eventManager.cell.onRemoveGlass.RemoveListener(OnRemoveGlass);   break;
		case PuzzleMissionTargetType.Mana:   eventManager.cell.onSpreadMana.RemoveListener(OnSpreadMana);     break;
		case PuzzleMissionTargetType.Stone:  eventManager.piece.onRemove.RemoveListener(OnRemoveStone);        break;
		}
	}

	private void OnRemoveWhitePiece(PuzzlePiece piece) {
		// Only Normal pieces of exactly this color count. Other piece types of the same color are
		// ignored.
		if (piece.type != PuzzlePieceType.Normal || piece.color != PuzzleColorType.White) { return; }
		InitParticle(piece);
	}

	private void OnRemovePinkPiece(PuzzlePiece piece) {
		if (piece.type != PuzzlePieceType.Normal || piece.color != PuzzleColorType.Pink) { return; }
		InitParticle(piece);
	}

	private void OnRemoveYellowPiece(PuzzlePiece piece) {
		if (piece.type != PuzzlePieceType.Normal || piece.color != PuzzleColorType.Yellow) { return; }
		InitParticle(piece);
	}

	private void OnRemoveGreenPiece(PuzzlePiece piece) {
		if (piece.type != PuzzlePieceType.Normal || piece.color != PuzzleColorType.Green) { return; }
		InitParticle(piece);
	}

	private void OnRemoveBluePiece(PuzzlePiece piece) {
		if (piece.type != PuzzlePieceType.Normal || piece.color != PuzzleColorType.Blue) { return; }
		InitParticle(piece);
	}

	private void OnRemoveBlackPiece(PuzzlePiece piece) {
		if (piece.type != PuzzlePieceType.Normal || piece.color != PuzzleColorType.Black) { return; }
		InitParticle(piece);
	}

	private void OnRemoveFeather(PuzzlePiece piece) {
		if (piece.type != PuzzlePieceType.Feather) { return; }
		InitParticle(piece);
	}

	private void OnRemoveGlass(PuzzleCell cell) {
		// Each glass or mana event lowers the count by one right away.
		counter.value = Mathf.Max(0, counter.value - 1);
	}

	private void OnSpreadMana(PuzzleCell cell) {
		counter.value = Mathf.Max(0, counter.value - 1);
	}

	private void OnRemoveStone(PuzzlePiece piece) {
		// Stone is matched by obstacleType rather than piece type.
		if (piece.obstacleType != PuzzleObstacleType.Stone) { return; }
		counter.value = Mathf.Max(0, counter.value - 1);
	}
}
