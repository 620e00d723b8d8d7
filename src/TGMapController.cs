/*
 * Generates an isometric road path and the scenery beside it, and destroys both once they fall
 * below the camera. Each frame UpdateTiles takes queued cells from the front of stepMap, creates a
 * tile under this transform for any cell not yet built, and moves the cell into passedStepMap.
 * When the queue runs low it plans more path with FindPathInCellMap on a small local grid, going
 * from nodePos to nodePosTarget and then advancing that pair. Scenery rows are placed beside the
 * finished path rows, and PickAVLocationToGenerateEnemy chooses spawn cells from the tiles the
 * player can currently reach.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using ProD;
using System;

public class TGMapController : MonoBehaviour {

    public Transform tilePrefab;
    public TGGameController game;
    public Transform backgroundTransform;
    public Transform[] backgroundTilePrefabs;

    public Transform coinPrefab;

    // SCENE OBJECT
    public List<string> walkableCellTypes;
    public Sprite[] roadImages;
    /// <summary>
    /// Index of the next road sprite. It wraps to 0 after the last entry, so consecutive new tiles
    /// cycle through roadImages in order.
    /// </summary>
    public int currentRoadImagesIndex = 0;
    public Transform[] sceneObjPrefabs;

    // GENERATION
    private bool firstTile = false;

    /// <summary>
    /// Queue of planned path cells. UpdateTiles consumes it from index 0, and both step generators
    /// append whole paths to its end in start-to-target order.
    /// </summary>
    private List<Vector2> stepMap = new List<Vector2>();
    /// <summary>
    /// Keys are "x:y" built from the cell coordinates, so cell (21,20) gives "21:20". A cell that
    /// appears twice in the queue therefore gets only one tile.
    /// </summary>
    public Dictionary<string, Transform> tileMap = new Dictionary<string, Transform>();
    /// <summary>
    /// Cells already consumed from stepMap, trimmed to the newest 80.
    /// PositionAvailableToBuildBackground keeps scenery away from these cells as well as from
    /// queued ones.
    /// </summary>
    private List<Vector2> passedStepMap = new List<Vector2>();
    private List<Transform> mainPath = new List<Transform>();

    /// <summary>
    /// Palette names that ReplaceTheTransformByCurrentType understands; Awake picks one at random
    /// for the whole run.
    /// </summary>
    public string[] allTypes = new string[] { "original", "green", "purple" };
    public string currentObjectType = "original";

    int nextCreateCounterToGenSubPath = 10;
    int currentCreateCounterToGenSubPath = 0;

    private void Awake() {
        this.currentObjectType = allTypes[UnityEngine.Random.Range(0, allTypes.Length)];
    }

    private void Start()
    {
        // The start cell is queued by hand because FindPathInCellMap's result leaves out the start
        // cell. Without this line, (20,20) would never get a tile.
        stepMap.Add(new Vector2(20, 20));
        nodePos.SetCellAddress(20, 20);
        nodePosTarget.SetCellAddress(40, 40);
        // Two independently randomized paths from (20,20) to (40,40) are queued; both fit inside
        // the 51x51 grid that GenerateStepMapStep builds. NextNodePosTarget then makes (40,40) the
        // start of the next segment.
        GenerateStepMapStep(nodePos);
        GenerateStepMapStep(nodePos);
        NextNodePosTarget();
    }

    private void Update()
    {
        UpdateTiles();
    }

    bool tileChanged = false;

    private void LateUpdate()
    {
    }

    /// <summary>
    /// nodePos is the start of the segment being planned, and nodePosTarget is its end;
    /// NextNodePosTarget moves the pair forward together.
    /// </summary>
    private Cell nodePos = new Cell();
	private Cell nodePosTarget = new Cell();
    private Cell lastNodePos = new Cell();

    /// <summary>
    /// Moves the start to the old target, then pushes the target 15 to 19 further on each axis,
    /// because Random.Range(0, 5) returns 0 to 4. For example, with a target of (40,40) the start
    /// becomes (40,40) and the target lands between 55 and 59 on each axis.
    /// </summary>
    void NextNodePosTarget(){
        nodePos.address.x = nodePosTarget.address.x;
        nodePos.address.y = nodePosTarget.address.y;
        nodePosTarget.address.x = nodePosTarget.x + 15 + UnityEngine.Random.Range(0, 5);
        nodePosTarget.address.y = nodePosTarget.y + 15 + UnityEngine.Random.Range(0, 5);
    }

    /// <summary>
    /// UpdateTiles keeps building tiles until the player can reach this many. Each generator resets
    /// it to the larger of its path length and 100.
    /// </summary>
    int stepMapMinimumCount = 100;

    /// <summary>
    /// lastGeneratedPathY is the highest y of any consumed path cell. lastCreatedY is the next row
    /// to get scenery, so the newest path row is never decorated until a higher row appears.
    /// </summary>
    int lastCreatedY;
    int lastGeneratedPathY;

	/// <summary>
	/// Builds one tile per loop pass until enough tiles are reachable, then runs cleanup. Each pass
	/// consumes exactly one stepMap cell, and the condition rescans every child each time. Because
	/// new tiles are parented under this transform at once, they count in the very next check.
	/// </summary>
	private void UpdateTiles()
	{
        tileChanged = false;

        while (GetAllCanReachTilesFromMap().Count < stepMapMinimumCount)
        {
            Vector3 tileCellPos = new Vector3(0, 0, 0);
            // Two more random paths toward the same target are queued before the segment advances,
            // whenever 100 or fewer cells remain.
            if (stepMap.Count <= 100)
            {
                GenerateStepMapStep2(nodePos);
                GenerateStepMapStep2(nodePos);
                NextNodePosTarget();
            }

            // Drops the oldest entries so that only the latest 80 consumed cells still block
            // scenery placement.
            while (passedStepMap.Count > 80)
            {
                passedStepMap.RemoveAt(0);
            }

            Vector2 stepMapItem = stepMap[0];

            tileCellPos.x = stepMapItem.x;
            tileCellPos.y = stepMapItem.y;

            if (tileCellPos.y > lastGeneratedPathY)
            {
                lastGeneratedPathY = (int)tileCellPos.y;
            }

            string selectedTileIndex = "" + tileCellPos.x + ":" + tileCellPos.y;
            Transform tileFoundInMap = null;
            tileMap.TryGetValue(selectedTileIndex, out tileFoundInMap);

            if (tileFoundInMap == null)
            {
                // create new at position
                Transform obj = Instantiate(tilePrefab);

                // The road sprite goes on the prefab's first child and is set before recoloring,
                // so the chosen road image is then mapped to the current palette.
                obj.GetChild(0).GetComponent<SpriteRenderer>().sprite = roadImages[currentRoadImagesIndex];
                ReplaceTheTransformByCurrentType(obj);

                // Parenting here is what lets FindPathEntriesAtY, FindTileAt and
                // GetAllCanReachTilesFromMap find the tile, because they scan only this
                // transform's direct children.
                obj.parent = this.transform;
                IsoObject isoObj = obj.GetComponent<IsoObject>();
                isoObj.Position = tileCellPos;
                tileMap.Add(selectedTileIndex, obj);

                currentRoadImagesIndex++;
                if (currentRoadImagesIndex >= roadImages.Length)
                {
                    currentRoadImagesIndex = 0;
                }

                // Each tile after the first has a 1% chance of carrying a coin. The coin is a
                // child of the tile, so it is removed together with the tile.
                if (UnityEngine.Random.Range(0.0f, 1.0f) < 0.01f && firstTile) {
                    Transform coin = Instantiate(coinPrefab);
                    coin.parent = obj;
                    coin.GetComponent<TGCoin>().followIso = isoObj;
                    coin.localPosition = new Vector3(0, 0.3f, 0);
                }

                // Only the first tile ever created is handed to the game controller as lastTile.
                if (!firstTile) {
                    firstTile = true;
                    TGGameController.GetInstance().lastTile = obj;
                }
            }

            // Decorates every row below the highest path row reached. For example, the first
            // consumed cell (20,20) raises lastGeneratedPathY from 0 to 20, so rows 0 to 19 are
            // processed in this pass and row 20 waits.
            while (lastCreatedY < lastGeneratedPathY)
            {
                Test_FindAPlaceToCreateSceneObjAtY(lastCreatedY);
                lastCreatedY++;
            }

            passedStepMap.Add(stepMapItem);

            stepMap.RemoveAt(0);

            tileChanged = true;
        }

        // Cleanup runs every frame for its side effects; the returned flag and tileChanged lead to
        // no further action.
        if (CleanUselessTilesFromMap() && !tileChanged){
		}
	}

    /// <summary>
    /// Finds each sprite's index in replacer.original and puts the sprite at the same index of the
    /// green or purple list in its place. Sprites not found in original keep their image, and the
    /// "original" palette returns before anything is collected.
    /// </summary>
    void ReplaceTheTransformByCurrentType(Transform t) {
        TGObjectReplacer replacer = TGGameController.GetInstance().GetComponent<TGObjectReplacer>();

        if (currentObjectType == "original") {
            return;
        }

        if (currentObjectType == "green") {
            var allSpriteRender = new List<SpriteRenderer>(t.GetComponentsInChildren<SpriteRenderer>());
            if (t.GetComponent<SpriteRenderer>()) {
                allSpriteRender.Add(t.GetComponent<SpriteRenderer>());
            }

            foreach (SpriteRenderer sr in allSpriteRender) {
                int index = replacer.original.IndexOf(sr.sprite);
                if (index >= 0) {
                    sr.sprite = replacer.green[index];
                }
            }
        }
        else if (currentObjectType == "purple") {
            var allSpriteRender = new List<SpriteRenderer>(t.GetComponentsInChildren<SpriteRenderer>());
            if (t.GetComponent<SpriteRenderer>()) {
                allSpriteRender.Add(t.GetComponent<SpriteRenderer>());
            }

            foreach (SpriteRenderer sr in allSpriteRender) {
                int index = replacer.original.IndexOf(sr.sprite);
                if (index >= 0) {
                    sr.sprite = replacer.purple[index];
                }
            }
        }
    }

    public void CreateReachableTileAt(Vector2 pos){

    }

    /// <summary>
    /// Places at most one kind of scene object per row: one prefab is chosen for the row, and each
    /// free cell in the window may receive a copy. Rows with no path tile get nothing.
    /// </summary>
    public void Test_FindAPlaceToCreateSceneObjAtY(int y){
        Transform objPrefab = sceneObjPrefabs[UnityEngine.Random.Range(0, sceneObjPrefabs.Length)];
        List<int> pathEntriesAtY = FindPathEntriesAtY(y);
        pathEntriesAtY.Sort();

        // The window reaches 10 cells past the path on each side. For entries {18,19,22}, x runs
        // from 8 to 31, because the upper bound is exclusive.
        int extendX = 10;

        if (pathEntriesAtY.Count > 0){
            int pathMinX = pathEntriesAtY[0];
            int pathMaxX = (pathEntriesAtY[pathEntriesAtY.Count - 1]);

            pathMinX -= extendX;
            pathMaxX += extendX;

            // Cells directly left and right of each path cell are excluded as well; for {18,19,22}
            // this adds 17, 20, 21 and 23.
            List<int> pathEntriesNeighbors = new List<int>();
            for (int i = 0; i < pathEntriesAtY.Count; i++) {
                int pathEntry = pathEntriesAtY[i];
                pathEntriesNeighbors.Add(pathEntry - 1);
                pathEntriesNeighbors.Add(pathEntry + 1);
            }

            Vector3 itPos = new Vector3(0, 0, 0);

            for (int x = pathMinX; x < pathMaxX; x++) {
                itPos.x = x;
                itPos.y = y;
                itPos.z = 0;

                Vector3 iso = new Vector3(0, 0, 0);
                // Projects the cell into the plane with fixed factors so the overlap test can
                // compare it with the world positions of existing background objects. For example,
                // (25,20) gives (4.65, 26.55).
                iso.x = (itPos.x - itPos.y) * (0.93f);
                iso.y = (itPos.x + itPos.y) * (0.59f);
                iso.y += itPos.z;

                // Candidate cells are kept with a 20% chance. They must also be more than 5 cells
                // (Manhattan) from every path cell and at least 6 units from every background
                // object.
                if (!pathEntriesAtY.Contains(x) && !pathEntriesNeighbors.Contains(x) && UnityEngine.Random.Range(0.0f, 1.0f) < 0.2f &&
                    PositionAvailableToBuildBackground(itPos) && !CheckAnyBackgroundHit(iso)){
                    Transform obj = Instantiate(objPrefab);
                    // Activated explicitly so the copy is shown even if the prefab itself is
                    // stored inactive.
                    obj.gameObject.SetActive(true);
                    ReplaceTheTransformByCurrentType(obj);
                    obj.parent = backgroundTransform;
                    var isoObj = obj.GetOrAddComponent<IsoObject>();
                    isoObj.Position = itPos;
                }
            }
        }
    }

    /// <summary>
    /// Shuffles the reachable tiles and returns the first one that is not next to a monster and
    /// lies at a suitable distance from the player.
    /// </summary>
    public Vector2 PickAVLocationToGenerateEnemy(float mahatonDistanceMin, int max) {
        List<TGTile> tileList = GetAllCanReachTilesFromMap();
        IsoObject playerIso = game.player.isoObject;

        MethodLibrary.Shuffle(tileList);

        TGTile selectedTile = null;

        foreach (TGTile tile in tileList) {
            IsoObject tileIso = tile.GetComponent<IsoObject>();

            foreach (TGMonster monster in TGGameController.GetInstance().monsters) {
                // Tiles within a rounded Manhattan distance of 1 from any monster are skipped.
                if (TGUtility.ManhatonRoundedDistanceWith(monster.isoObject.Position, tileIso.Position) <= 1) {
                    goto NEXTTILE;
                }
            }

            // mahattan distance
            float dist = Mathf.Abs(tileIso.Position.x - playerIso.Position.x) + Mathf.Abs(tileIso.Position.y - playerIso.Position.y);
            // Both bounds are exclusive. With a minimum of 3 and a maximum of 8, a Manhattan
            // distance of 3 or 8 is rejected and 4 through 7 are accepted.
            if (dist > mahatonDistanceMin && dist < max) {
                selectedTile = tile;
                break;
            }

            NEXTTILE:;
        }

        if (selectedTile) {
            Debug.Log("PICKED!!");

            return selectedTile.GetComponent<IsoObject>().Position;
        }

        // Vector2.zero is returned when no tile qualifies, so callers cannot tell it apart from a
        // real tile at (0,0).
        return Vector2.zero;
    }

    /// <summary>
    /// Plans in absolute coordinates on a 51x51 grid (addresses 0 to 50), so pos and nodePosTarget
    /// must both lie inside that range.
    /// </summary>
    public void GenerateStepMapStep(Cell pos){
        Cell[,] newMap = generateMapFromPos(pos, 50, 50);

        Stack<Cell> path = FindPathInCellMap(newMap, pos, nodePosTarget);
        Cell[] path0 = path.ToArray();

        for (int i = 0; i < path0.Length; i++){
            Vector2 item = new Vector2(path0[i].x, path0[i].y);
            stepMap.Add(item);
        }

        // A found path has one cell per unit step, so the 40-cell Start path still leaves the
        // minimum at 100.
        stepMapMinimumCount = System.Math.Max(path0.Length, 100);
    }

    /// <summary>
    /// Plans on a 21x21 local grid whose origin is pos, then shifts the result back by pos. For pos
    /// (40,40) and target (57,56), the local target is (17,16), and a local cell (3,0) is queued as
    /// (43,40).
    /// </summary>
    public void GenerateStepMapStep2(Cell pos) {
        Cell[,] newMap = generateMapFromPos(pos, 20, 20);

        Cell target = new Cell();
        // The target offset must stay between 0 and 20 on each axis to be on the grid. The 15 to
        // 19 advance from NextNodePosTarget meets this.
        target.address.x = nodePosTarget.x - pos.x;
        target.address.y = nodePosTarget.y - pos.y;

        Cell start = new Cell();
        start.address.x = 0;
        start.address.y = 0;

        Stack<Cell> path = FindPathInCellMap(newMap, start, target);
        Cell[] path0 = path.ToArray();

        for (int i = 0; i < path0.Length; i++) {
            Vector2 item = new Vector2(path0[i].x + pos.x, path0[i].y + pos.y);
            stepMap.Add(item);
        }

        stepMapMinimumCount = System.Math.Max(path0.Length, 100);
    }

    // TILE OPERATION

    public List<Transform> getReachableTilesAtY(int y){
        // Collects every direct child with an IsoObject whose truncated y equals y. Unlike
        // FindPathEntriesAtY, it does not require a TGTile and does no reachability test.
        List<Transform> entries = new List<Transform>();

        int total = this.transform.childCount;

        for (int i = 0; i < total; i++) {
            Transform tile = this.transform.GetChild(i);

            if (tile.GetComponent<IsoObject>() != null){
                if ((int)tile.GetComponent<IsoObject>().Position.y == y){
                    entries.Add(tile);
                }
            }
        }

        return entries;
    }

    /// <summary>
    /// Fills a row with random background tiles around the path, using the same window and
    /// exclusions as scene objects but without the overlap test.
    /// </summary>
    public void GenerateBackgroundTilesAtY(int y){
        List<int> pathEntriesAtY = FindPathEntriesAtY(y);
        pathEntriesAtY.Sort();

        int extendX = 10;

        if (pathEntriesAtY.Count > 0){
            int pathMinX = pathEntriesAtY[0];
            int pathMaxX = (pathEntriesAtY[pathEntriesAtY.Count - 1]);

            pathMinX -= extendX;
            pathMaxX += extendX;

            List<int> pathEntriesNeighbors = new List<int>();
            for (int i = 0; i < pathEntriesAtY.Count; i++) {
                int pathEntry = pathEntriesAtY[i];
                pathEntriesNeighbors.Add(pathEntry - 1);
                pathEntriesNeighbors.Add(pathEntry + 1);
            }

            Vector3 itPos = new Vector3(0, 0, 0);

            for (int x = pathMinX; x < pathMaxX; x++){
                itPos.x = x;
                itPos.y = y;
                itPos.z = 0;

                if (!pathEntriesAtY.Contains(x) && !pathEntriesNeighbors.Contains(x) && UnityEngine.Random.Range(0.0f, 1.0f) < 0.2f &&
                    PositionAvailableToBuildBackground(itPos)){
                    int index = UnityEngine.Random.Range(0, backgroundTilePrefabs.Length);
                    Transform obj = Instantiate(backgroundTilePrefabs[index]);
                    obj.parent = backgroundTransform;
                    var isoObj = obj.GetOrAddComponent<IsoObject>();
                    isoObj.Position = itPos;
                }
            }
        }else{ // 没有路径怎么办?刷新背景
            // Generate from player
            int min = (int)game.player.isoObject.Position.x - extendX;
            // When the row has no path, a 20-cell window centered on the player's x is used with a
            // 30% chance per cell; the neighbour list stays empty here.
            int max = min + extendX * 2;

            List<int> pathEntriesNeighbors = new List<int>();
            for (int i = 0; i < pathEntriesAtY.Count; i++) {
                int pathEntry = pathEntriesAtY[i];
                pathEntriesNeighbors.Add(pathEntry - 1);
                pathEntriesNeighbors.Add(pathEntry + 1);
            }

            Vector3 itPos = new Vector3(0, 0, 0);

            for (int x = min; x < max; x++) {
                itPos.x = x;
                itPos.y = y;
                itPos.z = 0;

                if (!pathEntriesAtY.Contains(x) && !pathEntriesNeighbors.Contains(x) && UnityEngine.Random.Range(0.0f, 1.0f) < 0.3f && PositionAvailableToBuildBackground(itPos)) {
                    int index = UnityEngine.Random.Range(0, backgroundTilePrefabs.Length);
                    Transform obj = Instantiate(backgroundTilePrefabs[index]);
                    obj.parent = backgroundTransform;
                    var isoObj = obj.GetOrAddComponent<IsoObject>();
                    isoObj.Position = itPos;
                }
            }
        }
    }

    /// <summary>
    /// A position is free only when it is more than 5 cells (Manhattan) from every queued and
    /// consumed path cell. For a path cell at (20,20), (23,22) is blocked at distance 5, while
    /// (23,23) is free at distance 6.
    /// </summary>
    public bool PositionAvailableToBuildBackground(Vector2 pos){
        foreach (var item in stepMap){
            if (Mathf.Abs(pos.x - item.x) + Mathf.Abs(pos.y - item.y) <= 5){
                return false;
            }
        }
        foreach (var item in passedStepMap){
            if (Mathf.Abs(pos.x - item.x) + Mathf.Abs(pos.y - item.y) <= 5) {
                return false;
            }
        }
        return true;
    }

    public bool CheckAnyBackgroundHit(Vector2 pos) {
        // Scans only direct children of backgroundTransform, and compares in 2D, so z is ignored.
        foreach (Transform tr in backgroundTransform){
            if (Vector2.Distance(tr.position, pos) < 6) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the truncated x of each direct child with both IsoObject and TGTile on row y. The
    /// casts truncate toward zero, so a y of 20.7 counts as row 20.
    /// </summary>
    public List<int> FindPathEntriesAtY(int y){
        List<int> entries = new List<int>();

        int total = this.transform.childCount;

        for (int i = 0; i < total; i++) {
            Transform tile = this.transform.GetChild(i);

            if (tile.GetComponent<IsoObject>() != null && tile.GetComponent<TGTile>() != null) {
                IsoObject isoObj = tile.GetComponent<IsoObject>();
                if (y == (int)isoObj.Position.y){
                    entries.Add((int)isoObj.Position.x);
                }
            }
        }

        return entries;
    }

    /// <summary>
    /// Linear scan over direct children comparing truncated coordinates; returns the first match,
    /// or null if there is none.
    /// </summary>
    public TGTile FindTileAt(Vector2 pos){
        int total = this.transform.childCount;

        for (int i = 0; i < total; i++)
        {
            Transform tile = this.transform.GetChild(i);

            if (tile.GetComponent<IsoObject>() != null && tile.GetComponent<TGTile>() != null)
            {
                IsoObject isoObj = tile.GetComponent<IsoObject>();
                if (((int)pos.x == (int)isoObj.Position.x) && (((int)pos.y == (int)isoObj.Position.y)))
                {
                    return isoObj.GetComponent<TGTile>();
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Reachability is decided entirely by TGUtility.CanPlayerMoveTo from the player's current
    /// position, so the result changes as the player moves.
    /// </summary>
    public List<TGTile> GetAllCanReachTilesFromMap(){
        List<TGTile> result = new List<TGTile>();

        int total = this.transform.childCount;

        for (int i = 0; i < total; i++) {            
            Transform tile = this.transform.GetChild(i);

            if (tile.GetComponent<IsoObject>() != null && tile.GetComponent<TGTile>() != null) {
                IsoObject isoObj = tile.GetComponent<IsoObject>();
                if (TGUtility.CanPlayerMoveTo(game.player.isoObject.Position, isoObj.Position)){
                    result.Add(isoObj.GetComponent<TGTile>());
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Path tiles are removed once the player can no longer move to them and they sit more than 8
    /// world units below the bottom of the view. Background objects are removed when their y is
    /// below the player's and they are equally far below the view.
    /// </summary>
    public bool CleanUselessTilesFromMap() {
        // Cleanup function
        List<Transform> tilesToDelete = new List<Transform>();

        // path cleanup
        int total = this.transform.childCount;
        Bounds viewBounds = ROHelper.ViewPortInCamWorldBounds();
        for (int i = 0; i < total; i++) {
            Transform tile = this.transform.GetChild(i);

            if (tile.GetComponent<IsoObject>() != null && tile.GetComponent<TGTile>() != null) {
                IsoObject isoObj = tile.GetComponent<IsoObject>();

                // can't reach anymore & y < camera.ymin - 8

                if (!TGUtility.CanPlayerMoveTo(game.player.isoObject.Position, isoObj.Position)) {
                    if (isoObj.transform.position.y < viewBounds.min.y - 8) {
                        tilesToDelete.Add(isoObj.transform);
                    }
                }
            }
        }

        // bg cleanup
        total = backgroundTransform.childCount;
        for (int i = 0; i < total; i++) {
            Transform iso = backgroundTransform.GetChild(i);

            if (iso.GetComponent<IsoObject>() != null) {
                IsoObject isoObj = iso.GetComponent<IsoObject>();
                if (isoObj.Position.y < game.player.isoObject.Position.y){
                    if (isoObj.transform.position.y < viewBounds.min.y - 8){
                        tilesToDelete.Add(isoObj.transform);
                    }
                }
            }
        }


        int totalactions = tilesToDelete.Count;

        for (int i = 0; i < tilesToDelete.Count; i++) {
            Transform action = tilesToDelete[i];

            // Destroy takes effect at the end of the frame, so the doomed objects still count as
            // children until then.
            Destroy(action.gameObject);
        }

        if (totalactions > 0){
            return true;
        }

        return false;
    }

    /// <summary>
    /// Considers only background children that also carry a TGTile, with no player test, and posts
    /// "isoMapChanged" whenever it removes anything.
    /// </summary>
    public bool CleanUselessBackgroundTilesFromMap() {
        // Cleanup function
        List<Transform> tilesToDelete = new List<Transform>();
        int total = backgroundTransform.childCount;

        Bounds viewBounds = ROHelper.ViewPortInCamWorldBounds();

        for (int i = 0; i < total; i++) {
            Transform iso = backgroundTransform.GetChild(i);

            // Only background children that also carry a TGTile are considered here.
            if (iso.GetComponent<IsoObject>() != null && iso.GetComponent<TGTile>() != null) {
                IsoObject isoObj = iso.GetComponent<IsoObject>();

                if (isoObj.transform.position.y < viewBounds.min.y - 8) {
                    tilesToDelete.Add(isoObj.transform);
                }
            }
        }


        int totalactions = tilesToDelete.Count;

        for (int i = 0; i < tilesToDelete.Count; i++) {
            Transform action = tilesToDelete[i];

            Destroy(action.gameObject);
        }

        if (totalactions > 0) {
            NotificationCenter.DefaultCenter.PostNotification(this, "isoMapChanged");
            return true;
        }

        return false;
    }

    /// <summary>
    /// The cell argument is not read. Every grid uses local addresses (i,j) from 0 to each extent,
    /// so an extent of 20 gives a 21x21 grid.
    /// </summary>
    public Cell[,] generateMapFromPos(Cell cell, int xExtend, int yExtend){
        Cell[,] result = new Cell[xExtend + 1, yExtend + 1];


        for (int i = 0; i < xExtend + 1; i++) {
            for (int j = 0; j < yExtend + 1; j++) {
                result[i, j] = new Cell(new Address(i, j));
            }
        }

        return result;
    }

    /// <summary>
    /// Resets search data on every grid cell except the one at the start address. h is the
    /// Manhattan distance to the target; for example, with target (17,16), cell (3,0) gets h = 14 +
    /// 16 = 30.
    /// </summary>
    void SetManhattenDist(TGMapModel _map, Address start, Address target)
    {
        for (int i = 0; i < _map.size_X; i++)
        {
            for (int j = 0; j < _map.size_Y; j++)
            {
                Cell t = _map.cellsOnMap[i, j];

                if (t.address.Equals(start))
                    continue;
                else
                {
                    t.h = Mathf.Abs(target.x - i) + Mathf.Abs(target.y - j);
                    // Starting g at int.MaxValue lets the first candidate cost always win the
                    // comparison in FindPathInCellMap.
                    t.g = int.MaxValue;
                    t.f = 0;
                    t.parent = null;
                }
            }
        }
    }

    /// <summary>
    /// Best-first search that moves only in +x or +y unit steps with random costs. Each call
    /// therefore returns a different staircase path from start to end, or an empty stack if the end
    /// is not reached.
    /// </summary>
    public Stack<Cell> FindPathInCellMap(Cell[,] cellMap, Cell startRelative, Cell endRelative){
        TGMapModel map = new TGMapModel(cellMap.GetLength(0), cellMap.GetLength(1));
        map.cellsOnMap = cellMap;

        Heap<Cell> _openHeap = new Heap<Cell>();
        IList<Cell> _closedHeap = new List<Cell>();
        Stack<Cell> _FinalResults = new Stack<Cell>();
        SetManhattenDist(map, startRelative.address, endRelative.address);

        startRelative.g = 0;
        endRelative.h = 0;

        // A start equal to the end yields an empty path.
        if (startRelative.Equals(endRelative))
        {
            return _FinalResults;
        }

        _openHeap.Push(startRelative);

        while (true)
        {
            Cell currentSelect = null;

            try
            {
                // The search stops when Pop throws IndexOutOfRangeException or returns null,
                // meaning nothing is left to explore.
                currentSelect = _openHeap.Pop();
            }
            catch (System.IndexOutOfRangeException e)
            {
                e.ToString();
                break;
            }

            if (currentSelect == null)
                break;

            // A cell popped again after it has been closed is not expanded a second time.
            if (_closedHeap.Contains(currentSelect))
            {

            }
            else
            {
                List<Cell> neighbourCells = MethodLibrary.FindNeighbourCells(map, currentSelect.x, currentSelect.y, false);

                foreach (Cell Neighbour in neighbourCells)
                {
                    if (Neighbour == null)
                        continue;

                    if (_closedHeap.Contains(Neighbour))
                        continue;

                    // 坐标，相邻，ok的
                    int step = Math.Abs(Neighbour.address.x - currentSelect.address.x) !=
                        Math.Abs(Neighbour.address.y - currentSelect.address.y) ? 14 : 10;
                    // The 10/14 cost is replaced by a random value from 0 to 99, which is what
                    // varies the chosen route between calls.
                    step = UnityEngine.Random.Range(0, 100);

                    // Only neighbours one step ahead in exactly one axis are accepted. From (3,5),
                    // (4,5) and (3,6) are taken, while (2,5) and (4,6) are ignored.
                    if ((Neighbour.address.x - currentSelect.address.x > 0 && Neighbour.address.y - currentSelect.address.y == 0) ||
                        (Neighbour.address.y - currentSelect.address.y > 0 && Neighbour.address.x - currentSelect.address.x == 0))
                    {
                        if (currentSelect.g + step < Neighbour.g)
                        {
                            Neighbour.g = currentSelect.g + step;
                            Neighbour.parent = currentSelect;
                            // f is built from the current cell's g and h, not the neighbour's; the
                            // heap pops the cell with the smallest f.
                            Neighbour.f = currentSelect.g + currentSelect.h;
                        }

                        // Reached neighbours enter the open heap once; their g and parent can
                        // still be lowered later while they wait in it.
                        if (!_openHeap.Contains(Neighbour))
                            _openHeap.Push(Neighbour);
                    }
                    else {
                    }
                }

                _closedHeap.Add(currentSelect);
            }

            // The end is tested by address after expansion, so a grid cell with the same address
            // as endRelative counts even though it is a separate object.
            if (currentSelect.address.Equals(endRelative.address))
            {
                _FinalResults.Push(currentSelect);

                // Walks parents back but stops before the start. For the route (0,0), (1,0),
                // (1,1), (2,1), it pushes (2,1), (1,1), (1,0), so ToArray returns [(1,0), (1,1),
                // (2,1)] in start-to-end order.
                while ((currentSelect.parent != null) && (!currentSelect.parent.Equals(startRelative)))
                {
                    currentSelect = currentSelect.parent;
                    _FinalResults.Push(currentSelect);
                }

                break;
            }
        }

        return _FinalResults;
    }
}
