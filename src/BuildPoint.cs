/*
 * Holds a build point and the meshes within 1 unit of it, which BindBuildMesh finds in
 * BuildMeshMgr.meshList, so meshes must be registered first. Placing or clearing a building here
 * also sets or clears it on every linked mesh.
 */
using UnityEngine;
using System.Collections.Generic;


public class BuildPoint
{
	public GameObject buildPoint;
	public List<BuildMesh> buildMeshList = new List<BuildMesh>();// 一个BuildPoint对应1个以上的BuildMesh
	public BuildingCrl buildingCrl;
	
	public BuildPoint()
	{
		
	}

	public void BindBuildMesh() //绑定BuildMesh
	{
		for(int i = 0; i < BuildMeshMgr.meshList.Count; i++)
		{
			if(Vector3.Distance(BuildMeshMgr.meshList[i].buildMesh.transform.position, buildPoint.transform.position) < 1)
			{
				buildMeshList.Add(BuildMeshMgr.meshList[i]);
			}
		}
	}

	public void AddBuildingCrl(BuildingCrl _buildingCrl)
	{
		buildingCrl = _buildingCrl;
		for(int i = 0; i < buildMeshList.Count; i++)
		{
			buildMeshList[i].buildingCrl = _buildingCrl;
		}
	}

	/// <summary>
	/// Returns the linked meshes that hold a building, or null rather than an empty list when none
	/// do.
	/// </summary>
	public List<BuildMesh> IsBuildingInpoint()
	{
		List<BuildMesh> meshList = new List<BuildMesh>();
		for(int i = 0; i < buildMeshList.Count; i++)
		{
			if(buildMeshList[i].buildingCrl != null)
			{
				meshList.Add(buildMeshList[i]);
			}
		}
		return meshList.Count == 0?null:meshList;
	}

	public void Reset()
	{
		for(int i = 0; i < buildMeshList.Count; i++)
		{
			buildMeshList[i].buildingCrl = null;
		}
		buildingCrl = null;
	}
}
