/*
 * Declares a provider that adds nothing to FullAdProvider's behaviour.
 */
using UnityEngine;

public class FullAdProviderPlayhaven : FullAdProvider
{
}
