/*
 * Parses a colon-separated string into five per-level float arrays for one tool, replacing the
 * parsed capacities with a linear series; it does nothing when level-editor load data is present,
 * leaving the arrays unchanged.
 */
using System;

public class ToolValues
	{
		public float[] capacityValues;
		public float[] upgradeTimeValues;
		public float[] upgradePriceValues;
		public float[] restockTimeValues;
		public float[] restockPriceValues;
		
		public ToolValues(string valueString)
		{
			Initialize(valueString);
		}
		
		public void Initialize(string valueString)
		{
			if (GameEvents.GetData("levelEditorLoadLevel") == null)
			{
				// The string needs at least five segments, or the reads below throw
				// IndexOutOfRangeException.
				string[] tmpSplit = valueString.Split(':');
				capacityValues = XmlValues.ArrayFromString(tmpSplit[0]);
				
				for (int i = 0; i < capacityValues.Length; i++)
				{
					if (i == 0)
					{
						capacityValues[i] = XmlValues.Instance.startCapacity;
					}
					else
					{
						// Only the first segment's length matters here; with startCapacity 10 and
						// capacityAdd 5, capacities become 10, 15, 20.
						capacityValues[i] = capacityValues[0] + i * XmlValues.Instance.capacityAdd;
					}
				}
				upgradeTimeValues = XmlValues.ArrayFromString(tmpSplit[1]);
				upgradePriceValues = XmlValues.ArrayFromString(tmpSplit[2]);
				restockTimeValues = XmlValues.ArrayFromString(tmpSplit[3]);
				restockPriceValues = XmlValues.ArrayFromString(tmpSplit[4]);
			}
		}
	}
