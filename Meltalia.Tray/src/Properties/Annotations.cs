/*
 * Declares flag enums whose values combine bitwise through distinct powers of two, plus a plain
 * enum of four assertion conditions; none of it holds logic or state.
 */
using System;

namespace Meltalia.Tray.Properties {
    [Flags]
    public enum ImplicitUseKindFlags {
        /// <summary>
        /// Default is 1 | 2 | 4 = 7, so it covers every kind except
        /// InstantiatedNoFixedConstructorSignature.
        /// </summary>
        Default = Access | Assign | InstantiatedWithFixedConstructorSignature,
        Access = 1,
        Assign = 2,
        InstantiatedWithFixedConstructorSignature = 4,
        InstantiatedNoFixedConstructorSignature = 8,
    }

    [Flags]
    public enum ImplicitUseTargetFlags {
        Default = 1,
        Itself = 1,
        Members = 2,
        WithMembers = Itself | Members,
    }

    [Flags]
    public enum CollectionAccessType {
        None = 0,
        Read = 1,
        ModifyExistingContent = 2,
        /// <summary>
        /// Value 2 | 4 = 6, so a check for ModifyExistingContent also matches UpdatedContent.
        /// </summary>
        UpdatedContent = ModifyExistingContent | 4
    }

    public enum AssertionConditionType {
        IS_TRUE = 0,
        IS_FALSE = 1,
        IS_NULL = 2,
        IS_NOT_NULL = 3
    }
}
