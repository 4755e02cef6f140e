/*
 * Holds one buildable mesh object and the building placed on it. BindBuildPoint collects each
 * registered point within 1 unit of the mesh, so BuildMeshMgr.pointList must be filled first.
 */
using UnityEngine;
using System.Collections.Generic;


public class BuildMesh
{
	public GameObject buildMesh;

	public List<BuildPoint> buildPointList  = new List<BuildPoint>();//定义在这的BuildPoint与BuildManager中不同的意义，这里的仅仅作为记录，一个BuildMesh可以连接多个BuildPoint
	public BuildingCrl buildingCrl;

	public BuildMesh()
	{

	}

	public void BindBuildPoint()
	{
		for(int i = 0; i < BuildMeshMgr.pointList.Count; i++)
		{
			if( Vector3.Distance(BuildMeshMgr.pointList[i].buildPoint.transform.position, buildMesh.transform.position) < 1)
			{
				buildPointList.Add(BuildMeshMgr.pointList[i]);
			}
		}

	}
}
