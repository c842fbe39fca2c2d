/*
 * An action with a priority and an enumerator that steps its sequence.
 */
using System.Collections;

internal interface IAction
{
	int Priority { get; }

	IEnumerator Sequence();
}
