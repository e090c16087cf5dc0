/*
 * Plain class that creates a StringEvent with each instance.
 */
using UnityEngine;
using UnityEngine.Events;
using PRIDETIX.Common.Utility;

public class TEST_MyCoolClass
{
	public StringEvent stringEvent { get; private set; } = new StringEvent();
}
