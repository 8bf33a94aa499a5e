/*
 * Singleton holding the list of Board components, each with an integer Index kept unique by this
 * manager. GetInstance finds the object named BoardManager or creates it, and adds the component
 * if it is missing. New boards receive the lowest unused index starting at 1 and are created as
 * child objects; deletion removes the board from the list and destroys its object immediately.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class BoardManager : MonoBehaviour
{
    private static BoardManager instance;

    [SerializeField] public List<Board> boardsList = new List<Board>();

    public static BoardManager GetInstance()
    {
        if(instance == null)
        {
            GameObject _boardManagerObject = GameObject.Find("BoardManager");
            if (_boardManagerObject == null)
            {
                _boardManagerObject = new GameObject("BoardManager");
            }
            instance = _boardManagerObject.GetComponent<BoardManager>();

            if (instance == null)
            {
                instance = _boardManagerObject.AddComponent<BoardManager>();
            }
        }
        

        return instance;
    }

    // Use this for initialization
    void Start () {
	}

    /// <summary>
    /// Tries 1, 2, 3 and so on until one is used by no board. Example: with boards 1, 2 and 4 it
    /// returns 3; with no boards it returns 1.
    /// </summary>
    public int GetFreeBoardIndex()
    {
        int _currentIndex = 1;

        int _found = 0;

        while (_found == 0)
        {
            if (boardsList.Where(b => b.Index == _currentIndex).Count() == 0)
            {
                _found = _currentIndex;
            }
            _currentIndex++;
        }

        return _found;
    }

    public Board AddNewBoard()
    {
        int _nextIndex = GetFreeBoardIndex();

        GameObject _newBoardObject = new GameObject("Board_" + _nextIndex);
        _newBoardObject.transform.parent = transform;
        Board _newBoard = _newBoardObject.AddComponent<Board>();

        // Init receives the index before the board is added to the list.
        _newBoard.Init(_nextIndex);

        boardsList.Add(_newBoard);

        return _newBoard;
    }

    public Board GetBoardWithId(int _index)
    {
        List<Board> _boardsFound = boardsList.Where(b => b.Index == _index).ToList();
        if (_boardsFound.Count == 0)
            return null;
        return _boardsFound.First();
    }



    /// <summary>
    /// Returns the live list, so changes made by the caller affect the manager.
    /// </summary>
    public List<Board> GetAllBoards()
    {
        return boardsList;
    }

    public void DeleteBoard(int _index)
    {
        Board _board = GetBoardWithId(_index);
        if (_board != null)
        {
            boardsList.Remove(_board);
            // DestroyImmediate destroys the object at once rather than at the end of the frame.
            DestroyImmediate(_board.gameObject);
        }
    }

    public bool IsIndexUsed(int _index)
    {
        if (GetBoardWithId(_index) == null)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Does nothing when another board already has the new index, keeping indices unique.
    /// </summary>
    public void ChangeBoardIndex(Board _selectedBoard, int _newIndex)
    {
        if(!IsIndexUsed(_newIndex))
        {
            _selectedBoard.ChangeIndex(_newIndex);
        }
    }
}
