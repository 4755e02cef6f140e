/*
 * Plain data holder tying a placed building to its info, scaffold object, tower and commander
 * controllers, model, and the mesh and point it stands on.
 */
using UnityEngine;



/*建筑模型控制端*/
public class BuildingCrl
{
	public Vector3 position;       //个人感觉不重要的东西最好只放在Manager类里
	public BuildingInfo buildingInfo;
	public TowerCrl towerCrl;
	public CommanderCrl commanderCrl;
	public GameObject towerModel;//建筑的实体模型
	public GameObject sprite;      //成型第一步生成的脚手架
	public BuildMesh buildMesh;
	public BuildPoint buildPoint;
	public BuildingCrl()
	{

	}

	public BuildingCrl(Vector3 _position, BuildingInfo _buidingInfo, GameObject _sprite)
	{
		position = _position;
		buildingInfo = _buidingInfo;
		sprite = _sprite;
	}
}
