/*
 * Contract for an object exposing a count, an Add method and count limits.
 */
using UnityEngine;

public interface ICountable{
	int GetCount();
	void Add(int a);
	int GetMinCount();
	int GetMaxCount();
}
