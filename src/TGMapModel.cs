/*
 * Holds a two-dimensional grid of Cell objects and its dimensions, for use by the pathfinder's
 * neighbour lookup.
 */
using UnityEngine;
using ProD;

public class TGMapModel
{
    private Cell[,] _CellsOnMap;
    private int _Size_X;
    private int _Size_Y;
    private Address _rightBottomAdress;
    public TGMapModel()
    {

    }

    public TGMapModel(int _Size_X, int _Size_Y)
    {
        this._Size_X = _Size_X;
        this._Size_Y = _Size_Y;
        _CellsOnMap = new Cell[this._Size_X, this._Size_Y];
    }

    /// <summary>
    /// Replacing the grid does not update size_X or size_Y, so a replacement must match the
    /// constructor's dimensions.
    /// </summary>
    public Cell[,] cellsOnMap
    {
        get { return _CellsOnMap; }
        set { _CellsOnMap = value; }
    }

    public int size_X
    {
        get { return _Size_X; }
    }

    public int size_Y
    {
        get { return _Size_Y; }
    }

    public Address rightBottomAdress
    {
        get { return _rightBottomAdress; }
        set { _rightBottomAdress = value; }
    }
}
