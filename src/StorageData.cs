/*
 * One storage slot holding either a car or a car box, tagged by StorageType, with a constructor
 * from save data and getSaveData to write it back. The saved form has a StorageType integer and a
 * Content dictionary built by the contained object.
 */
using UnityEngine;
using System.Collections.Generic;

public class StorageData : Nullable
{
	public StorageType Type { get; protected set; }

	public Car car { get; protected set; }

	public CarBox carBox { get; protected set; }

	public StorageData (StorageType type, Car car, CarBox box)
	{
		Type = type;
		this.car = car;
		carBox = box;
	}

	public StorageData (Dictionary<string, object> dict)
	{
		// MiniJSON yields long, so the value is cast through long and int to the enum. Any other
		// type leaves both car and carBox null.
		Type = (StorageType)(int)(long)dict ["StorageType"];
		if (Type == StorageType.Car) {
			// 車情報
			car = new Car ((Dictionary<string, object>)dict ["Content"], false);
		} else if (Type == StorageType.CarBox) {
			carBox = new CarBox ((Dictionary<string, object>)dict ["Content"]);
		}
	}

	public Dictionary<string, object> getSaveData ()
	{
		Dictionary<string, object> dict = new Dictionary<string, object> ();
		dict.Add ("StorageType", (int)Type);
		// Content is taken from whichever object is set, checking car first; with neither set,
		// only the StorageType key is written.
		if (car) {
			dict.Add ("Content", car.getSaveData (false));
		} else if (carBox) {
			dict.Add ("Content", carBox.getSaveData ());
		}
		return dict;
	}

}
