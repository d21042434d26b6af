/*
 * Holds a current value and the one before it, so Recover can undo one RememberAndSet.
 */
using UnityEngine;

public struct DataPair<T>{
	public T last;
	public T current;

	public DataPair(T current){
		this.last = default(T);
		this.current = current;
	}

	public void RememberAndSet(T newData){
		last = current;
		current = newData;
	}

	public void Recover(){
		current = last;
	}
}
