/*
 * Pairs a spawn Transform with a count of how many times it has been used, starting from zero.
 */
using UnityEngine;

public class SpawnPointData
{
	private Transform _transform;
	private int _numberOfSpawns;

	public SpawnPointData(Transform transform)
	{
		_transform = transform;
		_numberOfSpawns = 0;
	}

	public int NumberOfSpawns
	{
		get { return _numberOfSpawns; }
		set { _numberOfSpawns = value; }
	}

	public Transform Transform
	{
		get { return _transform; }
		set { _transform = value; }
	}
}
