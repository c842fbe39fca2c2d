// TEMPORARY: declarations of the game's missing classes, so that the whole build compiles while each is
// written for real in its own file (see the issues). Every piece here goes away.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HintEnergy : Hint {}
public class HintScore : Hint {}
public class HintDepth : Hint {}
public class HintMultiplier : Hint {}
public class HintMultiplier2 : Hint {}

