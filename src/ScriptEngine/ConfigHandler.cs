/*
 * Defines two callback shapes that take a Config: one runs to completion and returns nothing, and
 * the other returns a non-generic IEnumerator that the caller steps through.
 */
using System.Collections;
using System.Collections.Generic;

namespace ScriptEngine
{
    public delegate void ConfigHandler(Config config);
    public delegate IEnumerator ConfigHandling(Config config);
}
