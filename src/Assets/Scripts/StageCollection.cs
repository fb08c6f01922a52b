/*
 * Named collection of Stage entries that adds nothing to CollectionBase.
 */
using UnityEngine;
using System.Collections;

public class StageCollection : CollectionBase<Stage> {

}
