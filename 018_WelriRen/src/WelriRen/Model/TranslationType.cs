/*
 * Translation entry kinds valued 10, 20 and 30; the default 0 matches no member.
 */
using System;

namespace WelriRen.Model
{
    public enum TranslationType
    {
        Action = 10,
        Hint = 20,
        Message = 30
    }
}
