/*
 * Builds and keeps up the driving track for a level. initLevel creates a pooled coin set and lets
 * a subclass configure itself through subInit, then lays out the first track pieces and a front
 * cap. addTrackPieces picks each piece through getTrackPieceTransform and joins it to the previous
 * piece's forward exit; it then adds distance anchors, coins, random scenery, guard placements and
 * barriers. Each Update moves the ground under the car, adds up distance travelled and destroys
 * pieces left behind; on an endless track it also appends pieces while the summed progression
 * values stay under the budget. Update also drives global shader lighting values, and below high
 * performance piece materials are swapped to cheaper shaders, with the copies kept until destruct.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using PathologicalGames;

public class GE_BaseGameLevel : MGCoreSystem
{
    public DLeaderboard leaderboardID;

	public string musicID = "td_gameloop";

	public List<Transform> _piecePool = new List<Transform>(); //set by children	
	/// <summary>
	/// Sum of progressionValue over the pieces in _trackPieces. addTrackPieces stops adding once
	/// this exceeds _maxTrackPieces, and on an endless track Update recomputes it from scratch each
	/// frame.
	/// </summary>
	protected int _trackPieceProgressionValueTotal = 0;
    protected int _minTrackPiecesForCoinSpawns = 1;
    protected GE_TrackPiece _closestTrackPiece = null;
    /// <summary>
    /// Budget compared against _trackPieceProgressionValueTotal, so it caps summed progression
    /// values rather than the number of pieces.
    /// </summary>
    protected int _maxTrackPieces = 0;
    /// <summary>
    /// How many pieces are kept behind the one nearest the car before Update destroys the oldest
    /// ones.
    /// </summary>
    protected int _cleanupBackStep = 0;

    /// <summary>
    /// Assigned as a prefab; initLevel replaces it with an instantiated clone parented to the
    /// level.
    /// </summary>
    public MGBaseObject _bigGround = null;
    private bool _didSpawnCoins = false;
    protected float _latentGripBoost = 0;
    /// <summary>
    /// Added to the random roll for coins. It grows by 0.1 for each piece that gets no coins and
    /// drops to 0 after a spawn.
    /// </summary>
    private float _chanceIncrease = 0.5f;

    public Transform frontCapTransform = null;
    /// <summary>
    /// Created once by placeFrontCap and reused each time it is realigned.
    /// </summary>
    private GE_TrackPiece _frontCap = null;

	protected float _sunMultiplier = 1;
	protected float _cameraExposure = 0.95f;
	protected float _furthestZ = 0;
	/// <summary>
	/// Seconds built up while the car has not passed _furthestZ; distance stops counting once this
	/// reaches _donutHackBufferThreshhold.
	/// </summary>
	protected float _donutHackBuffer = 0;
	protected float _donutHackBufferThreshhold = 7.5f;
    protected float _fogLumaFlatten = 0;

	protected float barrierHeight = 1f;         

	protected List<GE_TrackPiece> _trackPieces = new List<GE_TrackPiece>();

    private GE_DistanceAnchorNode _nearestDistanceAnchor = null;
	
	/// <summary>
	/// Forward exit z of the newest joined piece; getTrackPieceTransform scales it into the
	/// difficulty ceiling.
	/// </summary>
	float zProgress = 0;

    public bool fixedTrack = false;

    public Transform customRagdoll;

	/// <summary>
	/// Car position at the last distance increment; it starts at the origin, so the first increment
	/// is measured from there.
	/// </summary>
	Vector3 _lastRecordedCarPosition = Vector3.zero;

    public Transform poolPrefab;
    private SpawnPool _coinsPool; //Pool Manager

    public SpawnPool coinsPool { get { return _coinsPool; } }

    public float farClipPlaneLow = 180f;
    public float farClipPlaneMed = 310f;
    public float farClipPlaneHigh = 750f;

    public int coinsPoolAmount = 30;

	#region set up
	public void initLevel()
	{
		// Defaults are set before subInit so a subclass's own values override them (GE_China sets
		// _cleanupBackStep to 4). The coin pool must exist before any piece is added, because
		// addTrackPieces may spawn coins.
		_furthestZ = 0;		
		_maxTrackPieces = 10;
        _cleanupBackStep = 5;
        _chanceIncrease = 0.5f;

        CreateCoinsPool();

        GE_GameEngine.instance.ResetCameraToDefaultHeight();

        subInit(); //placed before addTrackPieces so derived class has chance to set fixedTrack

		if (!this.fixedTrack)
		{
			addTrackPieces(10);
		}
		else
		{
			addTrackPieces(1);
		}
        
		// Needs at least one piece in place to align against.
		placeFrontCap();

		// Clones the ground and sits it just below the track at the level's origin.
		_bigGround = Instantiate(_bigGround);
		_bigGround.transform.parent = transform;
		_bigGround.transform.localPosition = Vector3.zero;
		_bigGround.y = -0.025f;
        SetUnlitShader(_bigGround, true);
	}

    private void CreateCoinsPool()
    {
        // Registers the pool in PoolManager under the name "Coins", which destruct looks up to
        // remove it. It preloads coinsPoolAmount instances of the prefab from GetCoinPrefab.
        GameObject poolContainer = new GameObject("Coins Pool");
        poolContainer.transform.SetParent(transform);
        poolContainer.transform.position = Vector3.zero;

        var coinsPrefab = GetCoinPrefab();

        var coinPool = new PrefabPool(coinsPrefab);
        coinPool.preloadAmount = coinsPoolAmount;

        _coinsPool = PoolManager.Pools.Create("Coins", poolContainer);
        _coinsPool.CreatePrefabPool(coinPool);
    }

    protected virtual Transform GetCoinPrefab()
    {
        // Subclasses return their own coin prefab; the prefab's name is also the key used when
        // spawning from the pool.
        return GE_Assets.instance.coin;
    }

    //used by demo to have the level setup without doing spawning
    public void demoInit()	
	{		
		subInit();
	}

    //override this class in the children to do specific level customization
	protected virtual void subInit()
	{

	}
    #endregion

	public float latentGripBoost { get { return this._latentGripBoost; } }

	public GE_TrackPiece lastTrackPiece
	{
		// The newest piece, since pieces are appended at the end and removed from the front; null
		// when the track is empty.
		get
		{
			if (_trackPieces.Count > 0)
			{
				return _trackPieces[_trackPieces.Count - 1];
			}
			else
			{
				return null;
			}
		}
	}

	public GE_TrackPiece closestTrackPiece { get { return _closestTrackPiece; } }

    //place new track piece during level setup
	virtual protected Transform getTrackPieceTransform() {
		// Draws random candidates from a copy of _piecePool, for up to 100 tries. Pieces the
		// previous piece bars, front caps and, for the first two pieces, pieces that cannot start
		// a track are removed from the list. A candidate whose difficultyRating is too high stays
		// in the list and may be drawn again. If the list empties, _piecePool[0] is used; if the
		// tries run out, the last draw is returned as is.
		Transform choice = null;
		
		List<Transform> validList = new List<Transform>();
		
		validList.AddRange(_piecePool);
		
		// Example: zProgress 1000 gives 3.5, so ratings up to floor(4.5) = 4 are accepted; at
		// zProgress 0 only ratings up to 1 pass.
		float _currentSessionDifficulty = zProgress * 0.0035f; // this puts it at 0 at the begining and 10-12ish at the end of game 2au range. 

		for (int i = 0; i < 100; i++) // lets guard against infinate loop as well as more checks then we need. 
		{
			if (i == 98)
			{
				Debug.LogError("### problem selecting valid trackpiece type > _currentSessionDifficulty: " + _currentSessionDifficulty);
			}

			if (validList.Count > 0) //alright, use Listing Pooping! 
			{
				choice = MGTools.getRandomElementFromList(validList, false);				
			}
			else //eh, well if it fails just take the first one for devleopment purposes
			{
				choice = _piecePool[0];
				
				Debug.LogError("### problem selecting valid trackpiece type > _currentSessionDifficulty: " + _currentSessionDifficulty);
				
				break;
			}
			
			//check against track piece forbidden list
			if (lastTrackPiece != null && lastTrackPiece.subsequentInvalidList.Contains(choice))
			{
				validList.Remove(choice);
			}
			else if (lastTrackPiece != null && lastTrackPiece.forceDifferentSubsequentPiece && lastTrackPiece.name == choice.name && validList.Count > 1 && _trackPieces.Count > 1)
			{
				// Repeats of the previous piece are dropped only while another candidate remains
				// and the track has more than one piece, so this rule alone cannot empty the list.
				validList.Remove(choice);
			}
			else
			{
				//curent code requirment check on what defines a valid choice
				GE_TrackPiece tp = choice.GetComponent<GE_TrackPiece>();
				
                if (tp.isFrontCap)
                {
                    validList.Remove(choice);
                }
                else if (_trackPieces.Count < 2 && !tp.canBeStartPiece) //no front cap / tp.isFrontCap
                {
                    // The first two pieces must be marked as able to start a track.
                    validList.Remove(choice);
                }
                else if (tp != null && tp.difficultyRating <= Mathf.Floor(_currentSessionDifficulty + 1))
				{
					break; //we found a valid TP so looks like we finish up here and use choice
				}
			}
			
		}
		
		return choice;
	}

	Transform getStraightTrackPieceTransform()
	{
		// Picks uniformly from the whole pool, with none of the checks in getTrackPieceTransform.
		Transform choice = null;
		
		List<Transform> validList = new List<Transform>();
		
		validList.AddRange(_piecePool);
		
		choice = MGTools.getRandomElementFromList(validList, false);

		return choice;
	}

	public override void destruct()
	{
        if (_coinsPool != null)
        {
            // Coins are despawned before the named pool is destroyed.
            _coinsPool.DespawnAll();
            if (PoolManager.Pools.ContainsKey("Coins"))
            {
                PoolManager.Pools.Destroy("Coins");
                _coinsPool.RemoveFromPoolList();
            }
            _coinsPool = null;
        }

		base.destruct();

		// Destroys the material copies made by SetUnlitShader; the original materials used as keys
		// are left alone.
		if (dictMaterials != null)
		{
			foreach(KeyValuePair<Material, Material> kvp in dictMaterials)
			{
				Destroy(kvp.Value);
			}
		}
	}



    #region track monitor and spawning
	protected void addTrackPieces(int num = 10)
	{
		// Each new piece is configured before it joins _trackPieces, so the last list entry used
		// in the checks below is always the piece it attaches to.
		for (int i = 0; i < num; i++)
		{

			if (_trackPieceProgressionValueTotal > _maxTrackPieces) break; //break if we'll have too many pieces		

			Transform sel = getTrackPieceTransform();
			GE_TrackPiece newTrackPiece = createObj<GE_TrackPiece>(sel);
			// The same uniform scale is applied to the front cap in placeFrontCap.
			newTrackPiece.s = 1.75f;

			if (this.fixedTrack)
			{
				newTrackPiece.lapTrigger.crossedLap = false;
			}

            SetUnlitShader(newTrackPiece, true);

            // A piece without a distanceNodes container gets an empty one, so the child count
            // check below has something to read.
            if (newTrackPiece.distanceNodes == null)
            {
                GameObject nodes = new GameObject("distanceNodes");
                nodes.transform.parent = newTrackPiece.transform;
                nodes.transform.localPosition = Vector3.zero;

                newTrackPiece.distanceNodes = nodes.transform;
            }

            if (newTrackPiece.distanceNodes.childCount == 0)
            {
                
                // A piece with no authored nodes gets one anchor at its rear exit; that anchor is
                // parented to the piece itself, not to the container.
                GE_DistanceAnchorNode node = createObj<GE_DistanceAnchorNode>("distanceNode");
                
                node.transform.position = newTrackPiece.rearExit.transform.position;
                node.transform.parent = newTrackPiece.transform;
                newTrackPiece.distanceNodeList.Add(node);

            }
            else
            {
                // Authored children without the component get one added, so every child becomes an
                // anchor.
                foreach (Transform t in newTrackPiece.distanceNodes)
                {
                    GE_DistanceAnchorNode node = t.GetComponent<GE_DistanceAnchorNode>();
                    if (node != null)
                    {
                        newTrackPiece.distanceNodeList.Add(node);    
                    }
                    else
                    {
                        GE_DistanceAnchorNode newNode = t.gameObject.AddComponent<GE_DistanceAnchorNode>();
                        newTrackPiece.distanceNodeList.Add(newNode);
                    }
                }
            }

            if (newTrackPiece.distanceNodeList.Count > 0)
            {
                // Seeds the nearest anchor with the first anchor found; Update replaces it while
                // the car is active.
                if (_nearestDistanceAnchor == null)
                {
                    _nearestDistanceAnchor = newTrackPiece.distanceNodeList[0];
                }
            }
            else
            {
                Debug.LogError("### trackpiece has bad distance nodes > " +sel.name);
            }


			_trackPieceProgressionValueTotal += newTrackPiece.progressionValue;

            // add some randomness			
			foreach (Transform tree in newTrackPiece.transform)
			{
				// Children named "tree" get a random uniform scale between 0.5 and 2.5.
				if (tree.gameObject.name == "tree")
				{
					tree.localScale = Vector3.one * 0.5f + (Vector3.one * Random.value * 2);
				}
			}

			if (_trackPieces.Count > 0)
			{
				GE_TrackPiece old_tp = _trackPieces[_trackPieces.Count - 1];

                // Allowing for a discrete track configuration without relying on the trailing end of the previous piece.
                if (!fixedTrack)
                {
                    // Subtracting the new piece's rear exit from the previous forward exit gives
                    // the position that joins the two, treating the rear exit's current world
                    // position as its offset from the piece. A fixed track instead places each
                    // piece at the previous piece's position.
                    newTrackPiece.transform.position = (old_tp.forwardExit.transform.position - newTrackPiece.rearExit.transform.position);
                }
                else
                {
                    newTrackPiece.transform.position = old_tp.transform.position;   
                }
			    // Updated only when a previous piece exists, so the very first piece leaves
			    // zProgress unchanged.
			    zProgress = newTrackPiece.forwardExit.transform.position.z;
			}

			if (newTrackPiece.barriers != null)
			{
				foreach (Transform t in newTrackPiece.barriers)
				{
					t.localScale = new Vector3(t.localScale.x, barrierHeight, t.localScale.z);
				}
			}

            if (GE_GameSettings.canGetCoins)
            {
                bool doSpawnCoins = false;

                // if there's a TP below threshold and we find a <7 pieces old TP with less than [all of the?] coins and has min length
                if (newTrackPiece.coinPlacements != null)
                {
                    // A fixed track always gets coins. Otherwise three things are needed: more
                    // than _minTrackPiecesForCoinSpawns pieces already placed, a 76% roll if the
                    // previous piece also got coins, and Random.value + _chanceIncrease >= 1 -
                    // coinChance. With coinChance 0.3 and _chanceIncrease 0.5, that last roll
                    // passes 80% of the time.
                    if (fixedTrack || ((!_didSpawnCoins || Random.value > .24f) && (_trackPieces.Count > _minTrackPiecesForCoinSpawns && (Random.value + _chanceIncrease >= 1f - newTrackPiece.coinChance))))
                    {
                        doSpawnCoins = true;
                    }
                }
                
                if (doSpawnCoins)
                {
                    _chanceIncrease = 0;

                    if (fixedTrack)
                    {
                        _coinsPool.DespawnAll(); //MUST clear off stragglers ahead of time as first spawning batch is across loading startup check
                        StartCoroutine(SpawnCoinsFixedTrack(newTrackPiece.coinPlacements, newTrackPiece.transform));
                    }
                    else
                    {
                        SpawnCoinsEndlessTrack(newTrackPiece.coinPlacements, newTrackPiece);
                    }
                    
					_didSpawnCoins = true;
                }
				else
				{
					// Each miss makes the next piece more likely to get coins and skips the 76%
					// roll for it.
					_chanceIncrease += 0.1f;
					_didSpawnCoins = false;
				}
            }
            

			#region scene variation randomizer
            // Exactly one decal child stays active, picked at random.
            if (newTrackPiece.decalsRandomizer != null)
            {
                List<Transform> choices = new List<Transform>();

                // iterate over children and set active their GOs for objects 2 thru N
                foreach (Transform tf in newTrackPiece.decalsRandomizer)
                {
                    choices.Add(tf);
                    tf.gameObject.SetActive(false);
                }

                // choose one and crank up its GO
                if (choices.Count > 0)
                {
                    Transform choice = MGTools.getRandomElementFromList(choices, false);
                    choice.gameObject.SetActive(true);
                }
            }

			if (newTrackPiece.sceneRandomizerParent != null)
			{
				// Each child grouping is resolved on its own, leaving one active variant per
				// group.
				foreach (Transform overallGrouping in newTrackPiece.sceneRandomizerParent)
				{
					List<Transform> choices = new List<Transform>();

					// iterate over children and set active their GOs for objects 2 thru N
					foreach (Transform tf in overallGrouping)
					{
						choices.Add(tf);
						tf.gameObject.SetActive(false);
					}

					// choose one and crank up its GO
					if (choices.Count > 0)
					{
						Transform choice = MGTools.getRandomElementFromList(choices, false);
						choice.gameObject.SetActive(true);
					}
				}
			}
			#endregion

			#region additional guards randomizer

			if (newTrackPiece.objectPositionRandomizer.Count > 0)
			{
				foreach (GE_TrackPiece.ObjectPositionRandomizer randomizer in newTrackPiece.objectPositionRandomizer)
				{
					List<Transform> choices = new List<Transform>();
					Transform primaryGuard = null;
					// Child 0 is the object that gets moved. With the primary roll it can only
					// move to child 1; otherwise it moves to one of children 2 and up. Example:
					// four children and no primary roll give candidates 2 and 3.
					bool spawnWithPrimary = Random.value < randomizer.chanceOfAppearingInFirstPosition;
					for (int j = 0; j < randomizer.objectPositionPickerParent.childCount; j++)
					{
						if (j==0) 
						{
							//first child is primary which we do not want to invert!
							primaryGuard = randomizer.objectPositionPickerParent.GetChild(j);
						}
						else if (j>1 && !spawnWithPrimary)
						{
							//2+ index guards are the invertables placeholders
							choices.Add(randomizer.objectPositionPickerParent.GetChild(j));
						}
						else if (spawnWithPrimary && j==1)
						{
							//index of 1 is added when spawn with primary is selected and won't allow any spawning on 0 placeholder or subsequent loop will fail
							choices.Add(randomizer.objectPositionPickerParent.GetChild(j));
						}
					}
					Debug.Log(primaryGuard.gameObject.name+" spawn in primary position? "+spawnWithPrimary+" ("+(randomizer.chanceOfAppearingInFirstPosition*100).ToString("n0")+"%)");
					// Random.Range(0, 0) returns 0, so an empty candidate list is caught by the
					// check below rather than failing on indexing.
					int index = Random.Range(0,choices.Count);
					if (index>=choices.Count)
					{
						Debug.LogWarning("Not enough choices, skipping "+randomizer.objectPositionPickerParent.gameObject.name);
						continue;
					}
					// Only the local position and rotation are copied from the chosen placeholder.
					primaryGuard.localPosition = choices[index].localPosition;
					primaryGuard.localRotation = choices[index].localRotation;


				}

			}
			#endregion


			#region dangerous curve (creeper) setup
			// build barriers
			if (newTrackPiece.leftBarrierNodes != null)
			{
				// Builds one barrier per pair of consecutive nodes, placed at the later node and
				// turned to face the earlier one. For the final node the barrier starts instead at
				// the previous piece's first left node when one exists, so that segment runs from
				// there to this piece's second-to-last node.
				Transform itPrev = null;

				for (int j = 0; j < newTrackPiece.leftBarrierNodes.childCount; j++)
				{
					Transform it = newTrackPiece.leftBarrierNodes.GetChild(j);
					
					if (itPrev != null)
					{
						MGBaseObject b = createObj(GE_Assets.instance.dynamicBarrier);

                        if (j < newTrackPiece.leftBarrierNodes.childCount - 1)
                        {
                            b.transform.position = it.position;
                            b.transform.LookAt(itPrev, Vector3.up);
                        }
                        else
                        {
                            Vector3 prevPos = it.position;
                            if (_trackPieces.Count > 0 && _trackPieces[_trackPieces.Count - 1].leftBarrierNodes != null && _trackPieces[_trackPieces.Count - 1].leftBarrierNodes.childCount > 0)
                            {
                                prevPos = _trackPieces[_trackPieces.Count - 1].leftBarrierNodes.GetChild(0).position;
                            }

                            b.transform.position = prevPos;
                            b.transform.LookAt(itPrev, Vector3.up);
                        }

						

						// Stretched along z to the distance between its two end points, and set
						// before parenting.
						b.transform.localScale = new Vector3(1,1,(b.transform.position - itPrev.position).magnitude);

						b.transform.parent = newTrackPiece.transform;
						b.gameObject.layer = LayerMask.NameToLayer("obstacles");
						
					}
					
					itPrev = it;
				}
			}

			if (newTrackPiece.rightBarrierNodes != null)
			{
				// Same construction as the left side, using the right nodes and the previous
				// piece's first right node.
				Transform itPrev = null;
				
				for (int j = 0; j < newTrackPiece.rightBarrierNodes.childCount; j++)
				{
					Transform it = newTrackPiece.rightBarrierNodes.GetChild(j);
					
					if (itPrev != null)
					{
						MGBaseObject b = createObj(GE_Assets.instance.dynamicBarrier);
						
						if (j < newTrackPiece.rightBarrierNodes.childCount - 1)
                        {
                            b.transform.position = it.position;
                            b.transform.LookAt(itPrev, Vector3.up);
                        }
                        else
                        {
                            Vector3 prevPos = it.position;
                            if (_trackPieces.Count > 0 && _trackPieces[_trackPieces.Count - 1].rightBarrierNodes != null && _trackPieces[_trackPieces.Count - 1].rightBarrierNodes.childCount > 0)
                            {
                                prevPos = _trackPieces[_trackPieces.Count - 1].rightBarrierNodes.GetChild(0).position;
                            }

                            b.transform.position = prevPos;
                            b.transform.LookAt(itPrev, Vector3.up);
						}
						
						
						b.transform.localScale = new Vector3(1,1,(b.transform.position - itPrev.position).magnitude);
						
						b.transform.parent = newTrackPiece.transform;
						b.gameObject.layer = LayerMask.NameToLayer("obstacles");
						
					}
					
					itPrev = it;
				}
			}
			#endregion			

			// Added last, so lastTrackPiece and the previous-piece lookups above referred to the
			// earlier piece throughout.
			_trackPieces.Add(newTrackPiece);	
		}
	}

	private IEnumerator SpawnCoinsFixedTrack( Transform target, Transform container )
	{
		// Spawns a coin over every leaf transform under target, at height 0.65 with the holder's x
		// and z. This includes inactive holders, and target itself if it has no children. After
		// every 31 coins it waits for the end of the frame.
		Transform[] holders = target.GetComponentsInChildren<Transform>(true);
		int len = holders.Length;

		int count = 0;

	    var coinID = GetCoinPrefab().name;
	    
        Debug.Log("Starting Spawn of coins: "+Time.time);
		for ( int i = 0; i < len; i++ )
		{
			Transform holder = holders[i];

			if ( holder.childCount == 0 )
			{
                
                GE_Coin newCoin = _coinsPool.Spawn(coinID).GetComponent<GE_Coin>();
				newCoin.transform.position = new Vector3(holder.position.x, 0.65f, holder.position.z);
				count++;

				if ( count > 30 )
				{
					count = 0;
					yield return new WaitForEndOfFrame();			
				}
			}
		}
	    Debug.Log("Coins Spawned: "+Time.time);
	}

	private void SpawnCoinsEndlessTrack(Transform inTrans, GE_TrackPiece parentTP)
	{
		// Leaf children become coins directly, and children with their own children are groups.
		// With fixedTrack false, one random group is chosen and handled the same way recursively,
		// so each level of nesting picks one branch; otherwise every group is recursed into. While
		// fewer than three pieces exist, groups with more than ten children are left out.
		List<Transform> buildList = new List<Transform>();
		
		int len = inTrans.childCount;
	    string coinID = GetCoinPrefab().name;
        for (int i = 0; i < len; i++)
		{
			Transform it = inTrans.GetChild(i);

			if (it.childCount == 0)
			{
                var coin = _coinsPool.Spawn(coinID).GetComponent<GE_Coin>();
				coin.transform.position = new Vector3(it.position.x, 0.65f, it.position.z);
                
			}
			else
			{
				if (_trackPieces.Count < 3 && it.childCount > 10)
				{
					//dont build all of the cracked track segments on startup
					continue;
				}
				else
				{
					buildList.Add(it);
				}
			}
		}
		if (!fixedTrack)
		{
			if (buildList.Count > 0)
			{
				var coinContainer = MGTools.getRandomElementFromList(buildList, false);

				SpawnCoinsEndlessTrack(coinContainer, parentTP);
			}
		}
		else
		{
			foreach (var coinContainer in buildList)
			{
				SpawnCoinsEndlessTrack(coinContainer, parentTP);
			}
		}
	}

	public void placeFrontCap()
	{
		// Realigns the cap so its forward exit meets the first piece's rear exit. Moving to the
		// first piece's position and then shifting by the exit difference works wherever the cap
		// was before.
		if (frontCapTransform == null) return;
		// build front cap (only during architecture phase)
		
		if (_trackPieces.Count > 0)
		{
						
			if (_frontCap == null)
			{
				_frontCap = createObj<GE_TrackPiece>(frontCapTransform);
				_frontCap.s = 1.75f;
			}

			SetUnlitShader(_frontCap, true);

			_frontCap.transform.position = _trackPieces[0].transform.position;
			_frontCap.transform.position += _trackPieces[0].rearExit.transform.position - _frontCap.forwardExit.transform.position;
		}
	}

	public void rebuildTrack()
	{
		// Destroys every piece and lays out up to ten new ones within the budget. zProgress is
		// kept, so piece difficulty continues from where the old track reached, and the first new
		// piece is not repositioned because the list is empty.
		foreach (GE_TrackPiece tp in _trackPieces)
		{
			tp.destruct();
		}
		
		_trackPieces.Clear ();
		
		_trackPieceProgressionValueTotal = 0;		
		
		addTrackPieces(10);
	}
	#endregion

	public virtual void buildTrackSegments()
	{

	}

	public override void Update ()
	{
		// Runs ground scrolling first, then distance tracking, cleanup and piece spawning while
		// the car is alive and the web demo is off, then lighting.
		base.Update ();
        
        if (_bigGround != null && GE_GameEngine.instance.activeCar != null)
        {
            // On an endless track the ground only follows once the car is past z = 0.
            if (fixedTrack || GE_GameEngine.instance.activeCar.z > 0)
            {
                _bigGround.transform.position = new Vector3(GE_GameEngine.instance.activeCar.x, -0.01f, GE_GameEngine.instance.activeCar.z);
                if (_bigGround.GetComponent<Renderer>() != null)
                {
                    // Scrolls the texture opposite to the ground's movement. For x = 30 and x
                    // scale 10 the raw offset is -30 / 20 = -1.5, which modFloat then reduces
                    // modulo 1.
                    float uOff = (-this._bigGround.x / (_bigGround.transform.localScale.x * 2));
                    float vOff = (-this._bigGround.z / (_bigGround.transform.localScale.z * 2));

                    float u = MathLib.modFloat(uOff, 1);
                    float v = MathLib.modFloat(vOff, 1);

                    if (_bigGround.GetComponent<Renderer>().material != null)
                        _bigGround.GetComponent<Renderer>().material.SetTextureOffset("_MainTex", new Vector2(u, v));
                }
            }
        }

		// checking for ending the level and getting us into the next one

		if (GE_GameEngine.instance.activeCar != null && GE_GameEngine.instance.carAlive && !GE_GameEngine.instance.activeCar.isDead && !GE_Main.instance.autoWebDemo)
		{

			// build progress meter nodes

			float dist = float.MaxValue;

			// Squared distances are compared, which orders anchors the same way as real distances
			// without a square root.
			foreach (GE_TrackPiece tp in _trackPieces)
			{
				foreach (var anchor in tp.distanceNodeList)
				{
					// Distance is measured to each anchor, so the nearest anchor wins.
					float localDist = (anchor.transform.position - GE_GameEngine.instance.activeCar.transform.position).sqrMagnitude;
					if (localDist < dist)
					{
						dist = localDist;
						_nearestDistanceAnchor = anchor;
					}
				}
			}

			if (GE_GameEngine.instance != null && GE_GameEngine.instance.activeCar != null && GE_GameEngine.instance.activeCar.z > 0 && !GE_GameEngine.instance.activeCar.isInUI && !GE_GameEngine.instance.activeCar.replayMode)
			{
				// A new furthest z clears the stall timer, and every other frame adds to it,
				// including frames spent reversing or circling. Once 7.5 seconds build up,
				// distance stops counting until the car passes its furthest z again.
				if (GE_GameEngine.instance.activeCar.z > _furthestZ)
				{
					_furthestZ = GE_GameEngine.instance.activeCar.z;
					_donutHackBuffer = 0;
				}
				else
				{
					_donutHackBuffer += MGTime.deltaTime;
				}

				if (_donutHackBuffer < _donutHackBufferThreshhold)
				{
					float incAmt = 0;

					// The increment is the straight-line move since the last recorded position.
					// That position is not updated while counting is paused, so the first
					// increment after resuming covers the whole gap.
					incAmt = (GE_GameEngine.instance.activeCar.transform.position - _lastRecordedCarPosition).magnitude;

					GE_GameEngine.instance.addDistanceReached(incAmt);
					_lastRecordedCarPosition = GE_GameEngine.instance.activeCar.transform.position;
				}
			}

			// auto-destruct pieces that we've long passed

			int removeCount = 0;

			float closestDist = float.MaxValue;

			// Distance is taken to each piece's origin, not its anchors. Example: nearest piece at
			// index 7 with _cleanupBackStep 5 gives removeCount 2, so the two oldest pieces are
			// destroyed from the front.
			for (int i = 0; i < _trackPieces.Count; i++)
			{
				GE_TrackPiece tp = _trackPieces[i];

				float dist2car = (tp.transform.position - GE_GameEngine.instance.activeCar.transform.position).sqrMagnitude;

				if (dist2car < closestDist)
				{
					closestDist = dist2car;
					_closestTrackPiece = tp;

					removeCount = i - _cleanupBackStep;
				}
			}

			int numCleanUp = removeCount >= 0 ? removeCount : 0;
            int cleanUpMax = numCleanUp;

			for (; numCleanUp > 0; numCleanUp--)
			{
				_trackPieces[0].destruct();
				_trackPieces.RemoveAt(0);
			}

			// build new pieces when we're close enough

			if (!this.fixedTrack)
			{
				// check progression value to see if we should build a new trackpiece
				_trackPieceProgressionValueTotal = 0;

				// Recomputed from the surviving pieces so removed pieces free budget; at most one
				// piece is added per frame.
				foreach (GE_TrackPiece tp in _trackPieces)
				{
					_trackPieceProgressionValueTotal += tp.progressionValue;
				}

				if (_trackPieceProgressionValueTotal < _maxTrackPieces)
				{
					addTrackPieces(1);
				}

				// The cap is moved back to the new first piece only when pieces were removed.
				if (cleanUpMax > 0) placeFrontCap();
			}
			else
			{
				// On a fixed track, this hook runs each active frame in place of endless spawning.
				OnFixedTrackCheck();
			}

		}

		// update level shading as we speed along 
        if (GE_GameSettings.performanceLevel != GE_GameSettings.PERFORMANCE_LOW)
        {
            

            // Maps sunAngle 30 to 1 and 120 to 0; for example 75 gives 0.5.
            float sun = (1 - ((GE_GameEngine.instance.sunAngle - 30) / 90));
            if (sun < 0) sun = 0;
            if (sun > 1) sun = 1;

            // Measured before the exposure step below, so it uses last frame's exposure.
            float overexpose = sun - _cameraExposure;

            // over the course of a few seconds, camera systems adjust camera exposure, typically we want it to drop, but if you drive more into shadow, we need to allow brighter images to form
            if (sun > _cameraExposure + 0.01f)
            {
                _cameraExposure += 0.003f;
            }
            if (sun < _cameraExposure - 0.01f)
            {
                _cameraExposure -= 0.003f;
            }

            overexpose *= 1.35f;

            overexpose *= _sunMultiplier;

            if (overexpose < 0) overexpose = 0;

            // Example with _sunMultiplier 1, sun 0.5 and no overexposure: luma_fg 1.25, luma_bg
            // 1.175, fog_luma 1.25 before flattening and sun_exp 0.275.
            float luma_fg = 1 + (0.5f * _sunMultiplier) - (sun * (0.5f * _sunMultiplier)) + (overexpose * 1f * _sunMultiplier);
            float luma_bg = 1f + (sun * 0.35f + overexpose * 1) * _sunMultiplier;
            float fog_luma = 1f + (sun * 0.5f + overexpose * 1) * _sunMultiplier; //for very bright sunlight we 'darken' the scene (Eg. beach, snow)

            // Blends fog_luma toward 1: a flatten of 0 leaves it, 1 forces it to 1.
            fog_luma = fog_luma + (1f - fog_luma) * _fogLumaFlatten;

            float sun_exp = (0.2f + (sun * 0.15f) * _sunMultiplier + (overexpose * 0.125f)) * _sunMultiplier;

            
            // Global shader values, so every material that reads these names picks them up.
            Shader.SetGlobalFloat("_E_LUMA_FG", luma_fg);
            Shader.SetGlobalFloat("_E_LUMA_BG", luma_bg);
            Shader.SetGlobalFloat("_FOG_LUMA", fog_luma);

            Shader.SetGlobalFloat("_SUN_EXPOSURE", sun_exp);
        }
	}

	virtual protected void OnFixedTrackCheck()
	{
		
	}

	#region shader management

    /// <summary>
    /// Maps each original shared material to its replacement copy; destruct destroys the copies.
    /// </summary>
    Dictionary<Material, Material> dictMaterials = null;

    private void SetUnlitShader(MGBaseObject trackPiece, bool useMediumShaderIfPossible = false)
    {
        // Only renderers whose shader name is in the curved-fog or transparent shader lists are
        // swapped. Curved-fog materials get the medium shader at medium performance when allowed,
        // and the unlit one otherwise. Transparent ones get the unlit transparent shader only at
        // low performance and otherwise keep their shader in the copy.
        if (GE_GameSettings.performanceLevel == GE_GameSettings.PERFORMANCE_HIGH) return;

        if (dictMaterials == null)
        {
            dictMaterials = new Dictionary<Material, Material>();
        }

        bool isCity = false;
        if (GetType() == typeof(GE_City))
        {
            isCity = true;
        }
		else if (GetType() == typeof(GE_Iceroad))
		{
			// Ice road levels never use the medium shader.
			useMediumShaderIfPossible = false;
		}
        
		foreach (MeshRenderer mr in trackPiece.GetComponentsInChildren<MeshRenderer>())
		{
            //City Skydome sub-object must be skipped or the shader will cut a hole in the skydome
            if (isCity && 
				mr.gameObject.name.StartsWith("skydome"))
            {
                Debug.LogWarning("CITY SKYDOME SKIP:  " + trackPiece.name);
            }
            else if (mr.sharedMaterial != null)
            {
                bool swapShader = true;

                bool isCurvedFogShader = GE_Assets.instance.standardCurvedFogShaders.Find(s => s.name == mr.sharedMaterial.shader.name) != null;
                bool isCurvedFogTransparent = false;
                if (!isCurvedFogShader)
                {
                    isCurvedFogTransparent = GE_Assets.instance.transparentShaders.Find(s => s.name == mr.sharedMaterial.shader.name) != null;
                    if (!isCurvedFogTransparent)
                    {
                        swapShader = false;
                    }
                }

                if (swapShader)
                {
                    // Materials are copied once per source and shared, so every piece using the
                    // same material gets the same replacement; a replacement is not copied again.
                    if (dictMaterials.ContainsKey(mr.sharedMaterial))
                    {
                        mr.sharedMaterial = dictMaterials[mr.sharedMaterial];
                    }
                    else if (!dictMaterials.ContainsValue(mr.sharedMaterial))
                    {
                        dictMaterials.Add(mr.sharedMaterial, new Material(mr.sharedMaterial));

                        if (isCurvedFogShader)
                        {
                            if (GE_GameSettings.performanceLevel == GE_GameSettings.PERFORMANCE_MED && useMediumShaderIfPossible)
                            {
                                dictMaterials[mr.sharedMaterial].shader = GE_Assets.instance.mediumShader;
                            }
                            else
                            {
                                dictMaterials[mr.sharedMaterial].shader = GE_Assets.instance.unlitShader;
                            }
                        }
                        else if (isCurvedFogTransparent)
                        {
                            if (GE_GameSettings.performanceLevel == GE_GameSettings.PERFORMANCE_LOW)
                            {
                                dictMaterials[mr.sharedMaterial].shader = GE_Assets.instance.unlitTransparentShader;
                            }
                        }

                        mr.sharedMaterial = dictMaterials[mr.sharedMaterial];
                    }
                }
            }
		}
    }
	#endregion
}
