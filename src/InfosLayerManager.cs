using System.Collections.Generic;
using UnityEngine;

// permet de montrer et cacher les tracés des ennemis
public class InfosLayerManager : MonoBehaviour {

    // l'empreinte à placer
    public GameObject footprintPrefab;

    private Enemy selectedEnemy;

    // sert à limiter le nombre de foots affichés
    public int poolQuantity = 15;

    // liste des empreintes pas utilisées
    public List<GameObject> poolFootprintList = new List<GameObject>();

    // liste des empreintes utilisées à ce moment là
    public List<GameObject> usedFootprintList = new List<GameObject>();

    // start pool
	void Start () {
        // Builds the whole pool once; nothing is instantiated later, so poolQuantity caps how many
        // footprints can show.
        for (int i = 0; i < poolQuantity; i++)
        {
            // instantie l'empreinte
            GameObject footprint = Instantiate(footprintPrefab);
            footprint.SetActive(false);
            footprint.transform.parent = this.transform;

            // l'ajoute à la liste
            poolFootprintList.Add(footprint);
        }

        // A long tap on a guard's square shows its path until the finger lifts.
        InputManager.Instance.OnShowInfosLayer += ShowInfosLayerAt;
        InputManager.Instance.OnHideInfosLayer += HideInfosLayerAt;
	}

    void ShowInfosLayerAt(Vector2 _screenPosition)
    {
        Square square = GameManager.GetSquareFromScreenPosition(_screenPosition);
        if (square != null && square.EnemiesOnList.Count > 0)
            ShowInfosLayer(square.EnemiesOnList[0]);
    }

    void HideInfosLayerAt(Vector2 _screenPosition)
    {
        HideInfosLayer();
    }

    // Affiche les chemins de l'ennemi choisi
    public void ShowInfosLayer(Enemy _enemy)
    {
        Debug.Log("Show infos layer for " + _enemy.name);
        selectedEnemy = _enemy;
        ShowEnemyPath();
    }

    // affiche les chemins de l'ennemi (clic sur l'ennemi)
    public void ShowEnemyPath()
    {
        // si en mode poursuite
        if (selectedEnemy.mode == Enemy.IAMode.Chasing)
        {
            // on chope le chemin de l'ennemi jusqu'au joueur
            List<Square> _path = AStar.FindPath(selectedEnemy.Mov.currentSquare, selectedEnemy.chaseLastSeenPlayerPos, AStar.PathUsed.Enemies);

            for (int i = 0; i < _path.Count; i++)
            {
                Square _square = _path[i];

                Vector3 _direction;
                if (i + 1 < _path.Count)
                {
                    _direction = _path[i + 1].transform.position - _square.transform.position;
                    // Flattens the direction so LookAt only turns footprints around the vertical
                    // axis.
                    _direction.y = 0;
                }
                else
                {
                    // The last square has no successor, so it reuses the previous step's
                    // direction; a path of one square takes the enemy's facing.
                    _direction = i > 0 ? _square.transform.position - _path[i - 1].transform.position : selectedEnemy.transform.forward;
                    _direction.y = 0;
                }

                // With 15 pooled footprints, a path longer than 15 squares shows only its first
                // 15; GetFootprint logs an error and returns null for the rest.
                GameObject _footprint = GetFootprint();

                if (_footprint != null)
                {
                    // Lifts each footprint 0.01 above the square so it does not z-fight with the
                    // floor.
                    _footprint.transform.position = _square.transform.position + new Vector3(0, 0.01f, 0);
                    _footprint.transform.LookAt(_footprint.transform.position + _direction);
                }
            }
        }
 
        // si en mode patrouille
        else if(selectedEnemy.moveType == Enemy.MoveType.Patrol)
        {
            List<Square> _path = new List<Square>();

            // Seeds the path with the first patrol square so each step searches from the end of
            // the path built so far.
            _path.Add(selectedEnemy.patrolSquares[0]);
            for (int i = 0; i < selectedEnemy.patrolSquares.Count; i++)
            {
                List<Square> _pathStep = AStar.FindPath(_path[_path.Count - 1], selectedEnemy.patrolSquares[i], AStar.PathUsed.Enemies);

                // Skips steps with no path found, so the next step still starts from the last
                // square reached; a step's first square is that last square, already in the path.
                if(_pathStep != null && _pathStep.Count > 0)    
                   _path.AddRange(_pathStep.GetRange(1, _pathStep.Count - 1));
            }


            for (int i = 0; i < _path.Count; i++)
            {
                Square _square = _path[i];

                Vector3 _direction;
                if (i + 1 < _path.Count)
                {
                    _direction = _path[i + 1].transform.position - _square.transform.position;
                    _direction.y = 0;
                }
                else
                {
                    _direction = i > 0 ? _square.transform.position - _path[i - 1].transform.position : selectedEnemy.transform.forward;
                    _direction.y = 0;
                }

                GameObject _footprint = GetFootprint();

                if (_footprint != null)
                {
                    _footprint.transform.position = _square.transform.position + new Vector3(0, 0.01f, 0);
                    _footprint.transform.LookAt(_footprint.transform.position + _direction);
                }
            }
        }
    }

    // appelé quand on clique ailleurs, cache tout
    public void HideInfosLayer()
    {
        Debug.Log("HideInfosLayer");
        // Every used footprint goes back to the pool before the list is cleared, as the loop must
        // not change the list it iterates.
        foreach (GameObject _footprint in usedFootprintList)
        {
            PushBackFootprint(_footprint);
        }
        usedFootprintList.Clear();
    }

    // fonction pour piocher un Footprint dans le pool
    public GameObject GetFootprint()
    {
        // on verifie qu'il en reste un dispo
        if (poolFootprintList.Count <= 0)
        {
            Debug.LogError("No more footprint on pool");
            return null;
        }

        // on le récup
        GameObject _footPrint = poolFootprintList[0];
        // on le retire du pool
        poolFootprintList.Remove(_footPrint);
        //on l'active
        _footPrint.SetActive(true);
        // on l'ajoute a la liste utilisée
        usedFootprintList.Add(_footPrint);

        return _footPrint;
    }

    // fonction pour rendre un footPrint a la pool
    public void PushBackFootprint(GameObject _footprint)
    {
        // on le désactive
        _footprint.SetActive(false);
        // on le remet de le pool
        poolFootprintList.Add(_footprint);
    }
}
