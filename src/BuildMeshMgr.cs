/*
 * Keeps static registries of build meshes (tagged BuildMesh) and build points (tagged MeshPoint),
 * and links each mesh and point lying within 1 unit of each other in both directions. Screen picks
 * raycast against the matching layer and map the hit back to a registry entry by position.
 * Occupancy is tracked through the buildingCrl field on both kinds of entry. Init must run before
 * the other members, and ShutDown nulls both lists.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuildMeshMgr
{
	public static List<BuildMesh> meshList;
	public static List<BuildPoint> pointList;

	public BuildMeshMgr()
	{
		
	}
	
	public static void Init()
	{
		
		meshList = new List<BuildMesh>();
		pointList = new List<BuildPoint>();
		// Meshes are built first so BuildPoint.BindBuildMesh can find them in meshList below; each
		// mesh binds its points once pointList is filled.
		GameObject[] meshObjects = GameObject.FindGameObjectsWithTag("BuildMesh");
		for(int i = 0; i < meshObjects.Length; i++)
		{
			BuildMesh buildMesh = new BuildMesh();
			buildMesh.buildMesh = meshObjects[i];
			meshList.Add(buildMesh);
		}

		GameObject[] pointObjects = GameObject.FindGameObjectsWithTag("MeshPoint");
		for(int j = 0; j < pointObjects.Length; j++)
		{
			BuildPoint buildPoint = new BuildPoint();
			buildPoint.buildPoint = pointObjects[j];
			buildPoint.BindBuildMesh();
			pointList.Add(buildPoint);
		}
		for(int i = 0; i < meshList.Count; i++)
		{
			meshList[i].BindBuildPoint();
		}
	}

	public static void ShutDown()
	{
		meshList = null;
		pointList = null;
	}

	/// <summary>
	/// The hit collider is matched to an entry by position, not by reference: the first mesh within
	/// 0.1 of the hit transform wins. Null is returned when nothing is hit or no entry is that
	/// close.
	/// </summary>
	public static BuildMesh SelectBuildMesh(Vector2 pos)
	{
		Ray ray = Camera.main.ScreenPointToRay(pos);
		RaycastHit hitInfo;
		int layer = LayerMask.GetMask("BuildMesh");
		if(Physics.Raycast(ray, out hitInfo, Mathf.Infinity, layer))
		{
			for(int i = 0; i < meshList.Count; i++)
			{
				if(Vector3.Distance(hitInfo.transform.position, meshList[i].buildMesh.transform.position) < 0.1f)
				{
					return meshList[i];
				}
			}			
		}
		return null;
	}

	public static BuildPoint SelectBuildPoint(Vector2 pos)
	{
		Ray ray = Camera.main.ScreenPointToRay(pos);
		RaycastHit hitInfo;
		int layer = LayerMask.GetMask("MeshPoint");
		if(Physics.Raycast(ray, out hitInfo, Mathf.Infinity, layer))
		{
			for(int i = 0; i < pointList.Count; i++)
			{
				if(Vector3.Distance(hitInfo.transform.position, pointList[i].buildPoint.transform.position) < 0.1f)
				{
					return pointList[i];
				}
			}			
		}
		return null;
	}

	/// <summary>
	/// Clears every reference to this controller, compared by reference, from points and meshes
	/// alike, undoing BuildPoint.AddBuildingCrl.
	/// </summary>
	public static void RemoveBuildingCrl(BuildingCrl buildingCrl)
	{
		for(int i = 0; i < pointList.Count; i++)
		{
			if(pointList[i].buildingCrl == buildingCrl)
			{
				pointList[i].buildingCrl = null;
			}
		}
		for(int j = 0; j < meshList.Count; j++)
		{
			if(meshList[j].buildingCrl == buildingCrl)
			{
				meshList[j].buildingCrl = null;
			}
		}

	}

	/// <summary>
	/// Linear search for the closest point. Because index starts at 0, the first point is returned
	/// if no point is nearer than 10000.
	/// </summary>
	public static BuildPoint GetNearPoint(Vector3 pos)
	{
		int index     = 0;
		float length  = 10000;
		for(int i = 0; i < pointList.Count; i++)
		{
			if(Vector3.Distance(pointList[i].buildPoint.transform.position, pos) < length)
			{
				length = Vector3.Distance(pointList[i].buildPoint.transform.position, pos);
				index = i;
			}
		}
		return pointList[index];
	}


}
