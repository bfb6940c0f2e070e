using System;
using AUDCommonCE.Enums;
using IXTADOR.Common;

namespace AudLogic
{
    public static class RoutingRestrictions
    {
        /// <summary>
        /// The tables hold these values directly, so reordering or inserting members changes
        /// nothing in the tables but does change the underlying integers. Any code that stores or
        /// compares the numeric values would see different results.
        /// </summary>
        public enum RouteAction
        {
            // NOTE: The order of these enum elements is important since the 2-D tables of transducer groups
            // (Ch1RoutingRouteActionArrayNormalMode and Ch2RouteActionArrayNormalMode) are filled with these values

            Valid,              // The route is allowed
            /// <summary>
            /// Def tells the caller to use the default route instead of the requested one.
            /// </summary>
            Def,                // The default route is to be used
            /// <summary>
            /// Same applies only when the other output channel matches the ear this one is bound
            /// to.
            /// </summary>
            Same,               // Other output channel matches binding ear
            Invalid,            // The route is not allowed
            X,                  // Special case for non-ECHIP producta - don't need to handle
            ZipL,               // L S-Ch1, R S-Ch2
            ZipR,               // R S-Ch1, L S-Ch2
            LZip,               // The output channel is valid but can only have the zip earphone as the load
            RZip,               // The output channel is valid but can only have the zip earphone as the load
            LInv,               // The output channel is valid but can only have the invalid earphone as the load
            RInv,               // The output channel is valid but can only have the invalid earphone as the load
            InvL,               // Used when L and R set to same output and Ear switch is on. Invalid for right but left will be fine
            InvR,               // Used when L and R set to same output and Ear switch is on. Invalid for left but right will be fine
            DisableSpeaker,
            ToBone,
            EnableSpeaker,
            ReplaceByBoneSelection,
            ReplaceBySpeakerSelection,
            SwitchSpeakerOn,
            NoAction = Valid,
            InvalidRouteAction = Invalid,
        };
        /// <summary>
        /// Each value is a row and column block index, not a table index. It is multiplied by
        /// groupMemberCount before use. RowColUndefined (-1) marks an output with no group and is
        /// rejected before any table access.
        /// </summary>
        private enum XducerGroupMapping
        {
            /// <summary>	    Value for undefined transducer group.   </summary>
            RowColUndefined = -1,   
            /// <summary>	    Row HfPhone, Col LfPhone.   </summary>
            RowColHfPhone = RowColLfPhone, 
            /// <summary>	    Row LfPhone, Col LfPhone.   </summary>
            RowColLfPhone = 0,      
            /// <summary>	    Row Speaker, Col Speaker.   </summary>
            RowColSpeaker = 1,      
            /// <summary>	    Row InsertPair, Col InsertPair. </summary>
            RowColInsertPair = 2,   
            /// <summary>	    Row BoneMastoid, Col BoneMastoid.   </summary>
            RowColBoneMastoid = 3,  
            /// <summary>	    Row BoneForehead, Col BoneForehead. </summary>
            RowColBoneForehead = 4, 
        }

        /// <summary>
        /// This is the number of ear-side entries per transducer group (Left, Right, Both). It must
        /// match the offsets chosen below and the table layout, or the indices will land in the
        /// wrong group.
        /// </summary>
        private static int groupMemberCount = 3; 
    /// <summary>
    /// Maps transducer groups in the 2D array below for both Ch1RoutingRouteActionArrayNormalMode and Ch2RouteActionArrayNormalMode.
    /// </summary>
        private static int OutputToXducerGroup( OutputChannel inOutputChannel, EarSide earSide, bool hasSingleEarSide )
        {
            // The value stays RowColUndefined for any output the switch does not assign to a
            // group, which causes the exception below.
            XducerGroupMapping lGroup = XducerGroupMapping.RowColUndefined;

            switch (inOutputChannel)
            {
                // These cases break without assigning a group and end in the
                // ArgumentOutOfRangeException below.
                case OutputChannel.Custom:
                    break;
                // Both phone outputs share the LfPhone group. StimPhones1_Insert and StimPhones2
                // below map to it as well.
                case OutputChannel.StimPhones:
                case OutputChannel.StimPhones1:
                    lGroup = XducerGroupMapping.RowColLfPhone;
                    break;
                case OutputChannel.BC_Mastoid:
                case OutputChannel.BC_Mastoid1:
                        lGroup = XducerGroupMapping.RowColBoneMastoid;
                    break;
                case OutputChannel.StimSpeaker:
                case OutputChannel.StimSpeaker1:
                // DiagnosticMic and Live_Speech are looked up as speaker routes.
                case OutputChannel.DiagnosticMic:
                case OutputChannel.Live_Speech:
                        lGroup = XducerGroupMapping.RowColSpeaker;
                    break;
                // Both insert outputs share one group. The ear comes from the earSide argument,
                // not from the output itself.
                case OutputChannel.Right_3A_Insert:
                case OutputChannel.Left_3A_Insert:
                    lGroup = XducerGroupMapping.RowColInsertPair;
                    break;
                case OutputChannel.Aux_4:
                    break;
                case OutputChannel.Digital_1:
                    break;
                case OutputChannel.Aux_5A:
                    break;
                case OutputChannel.BC_Forehead:
                    lGroup = XducerGroupMapping.RowColBoneForehead;
                    break;
                case OutputChannel.Simulator:
                    break;
                case OutputChannel.Ext_Input_1:
                    break;
                case OutputChannel.FM1:
                    break;
                case OutputChannel.Eartip:
                    break;
                case OutputChannel.StimPhones1_Insert:
                case OutputChannel.StimPhones2:
                    lGroup = XducerGroupMapping.RowColLfPhone;
                    break;
            }
            
            // Outputs with no group, such as Custom, Aux_4, Digital_1, Aux_5A, Simulator,
            // Ext_Input_1, FM1 and Eartip, are rejected here instead of producing a negative
            // index.
            if (lGroup == XducerGroupMapping.RowColUndefined)
            {
                throw new System.ArgumentOutOfRangeException("outputChannel cannot be converted to XducerGroupMapping:" + inOutputChannel);
            }

            // This stays 0 if earSide is not one of the listed cases.
            int lSecondaryOffset = 0;   // For outputs that can draw from Ch1 or Ch2 for both left and right ears, 
            // the earSide parameter is used to determine which column to use

            switch (earSide)
            {
                // An undefined ear side has no column, so it throws rather than defaulting to an
                // offset.
                case EarSide.Undefined:
                    throw new System.ArgumentOutOfRangeException("Undefined Earside in Speach Routing Restrictions.");
                case EarSide.Right:
                    lSecondaryOffset = 1;
                    break;
                case EarSide.Left:
                    lSecondaryOffset = 0;
                    break;
                case EarSide.Both:
                    lSecondaryOffset = 2;
                    break;
            }

            // When this output is mapped with a single ear side, BC_Forehead ignores the ear
            // passed in and always takes the Left entry of its group, at index 12.
            if (hasSingleEarSide && inOutputChannel == OutputChannel.BC_Forehead) // A single-earside forehead bone output always uses the first column of its group
            {
                lSecondaryOffset = 0;
            }

            // The index is group times three plus the ear offset, so each group takes three
            // adjacent entries ordered Left, Right, Both. For example, BoneMastoid on the right
            // ear gives 3 * 3 + 1 = 10, and Speaker for both ears gives 1 * 3 + 2 = 5.
            return ((int)lGroup * groupMemberCount) + lSecondaryOffset;
        }

        // Rows are the transducer group of output channel 1, columns the transducer group of output channel 2.
        // Each group spans three entries in the order Left, Right, Both:
        // LfPhone (0-2), Speaker (3-5), InsertPair (6-8), BoneMastoid (9-11), BoneForehead (12-14).

        private static readonly RouteAction[,] Ch1RoutingRouteActionArrayNormalMode =
                new RouteAction[,]
                    {
            			/*LfL*/ { RouteAction.Valid, RouteAction.Valid, RouteAction.Valid, RouteAction.Def, RouteAction.Valid, RouteAction.Invalid, RouteAction.Def, RouteAction.Valid, RouteAction.Invalid, RouteAction.Def, RouteAction.Valid, RouteAction.Invalid, RouteAction.LZip },
            			/*LfR*/ { RouteAction.Valid, RouteAction.Valid, RouteAction.Valid, RouteAction.Valid, RouteAction.Def, RouteAction.Invalid, RouteAction.Valid, RouteAction.Def, RouteAction.Invalid, RouteAction.Valid, RouteAction.Def, RouteAction.Invalid, RouteAction.RZip },
            			/*LfB*/ { RouteAction.Valid, RouteAction.Valid, RouteAction.Valid, RouteAction.Invalid, RouteAction.Invalid, RouteAction.Invalid, RouteAction.Invalid, RouteAction.Invalid, RouteAction.Invalid, RouteAction.Invalid, RouteAction.Invalid, RouteAction.Invalid, RouteAction.Invalid },
            			/*SpL*/ { RouteAction.Def, RouteAction.Valid, RouteAction.Invalid, RouteAction.Valid, RouteAction.Valid, RouteAction.Valid, RouteAction.Def, RouteAction.Valid, RouteAction.Invalid, RouteAction.Def, RouteAction.Valid, RouteAction.Invalid, RouteAction.LZip },
            			/*SpR*/ { RouteAction.Valid, RouteAction.Def, RouteAction.Invalid, RouteAction.Valid, RouteAction.Valid, RouteAction.Valid, RouteAction.Valid, RouteAction.Def, RouteAction.Invalid, RouteAction.Valid, RouteAction.Def, RouteAction.Invalid, RouteAction.RZip },
            			/*SpB*/ { RouteAction.Invalid, RouteAction.Invalid, RouteAction.Invalid, RouteAction.Valid, RouteAction.Valid, RouteAction.Valid, RouteAction.Invalid, RouteAction.Invalid, RouteAction.Invalid, RouteAction.Invalid, RouteAction.Invalid, RouteAction.Invalid, RouteAction.Invalid },
            			/*InL*/ { RouteAction.Def, RouteAction.Valid, RouteAction.Invalid, RouteAction.Def, RouteAction.Valid, RouteAction.Invalid, RouteAction.Valid, RouteAction.Valid, RouteAction.Valid, RouteAction.Def, RouteAction.Valid, RouteAction.Invalid, RouteAction.LZip },
            			/*InR*/ { RouteAction.Valid, RouteAction.Def, RouteAction.Invalid, RouteAction.Valid, RouteAction.Def, RouteAction.Invalid, RouteAction.Valid, RouteAction.Valid, RouteAction.Valid, RouteAction.Valid, RouteAction.Def, RouteAction.Invalid, RouteAction.RZip },
            			/*InB*/ { RouteAction.Invalid, RouteAction.Invalid, RouteAction.Invalid, RouteAction.Invalid, RouteAction.Invalid, RouteAction.Invalid, RouteAction.Valid, RouteAction.Valid, RouteAction.Valid, RouteAction.Invalid, RouteAction.Invalid, RouteAction.Invalid, RouteAction.Invalid },
            			/*BML*/ { RouteAction.Def, RouteAction.Valid, RouteAction.Invalid, RouteAction.Def, RouteAction.Valid, RouteAction.Invalid, RouteAction.Def, RouteAction.Valid, RouteAction.Invalid, RouteAction.Valid, RouteAction.Same, RouteAction.Invalid, RouteAction.X },
            			/*BMR*/ { RouteAction.Valid, RouteAction.Def, RouteAction.Invalid, RouteAction.Valid, RouteAction.Def, RouteAction.Invalid, RouteAction.Valid, RouteAction.Def, RouteAction.Invalid, RouteAction.Same, RouteAction.Valid, RouteAction.Invalid, RouteAction.X },
            			/*BMB*/ { RouteAction.Invalid, RouteAction.Invalid, RouteAction.Invalid, RouteAction.Invalid, RouteAction.Invalid, RouteAction.Invalid, RouteAction.Invalid, RouteAction.Invalid, RouteAction.Invalid, RouteAction.Invalid, RouteAction.Invalid, RouteAction.Invalid, RouteAction.X },
            			/*BFL*/ { RouteAction.InvL, RouteAction.InvR, RouteAction.Invalid, RouteAction.InvL, RouteAction.InvR, RouteAction.Invalid, RouteAction.InvL, RouteAction.InvR, RouteAction.Invalid, RouteAction.X, RouteAction.X, RouteAction.X, RouteAction.Invalid },
            			/*BFR*/ { RouteAction.InvL, RouteAction.InvR, RouteAction.Invalid, RouteAction.InvL, RouteAction.InvR, RouteAction.Invalid, RouteAction.InvL, RouteAction.InvR, RouteAction.Invalid, RouteAction.X, RouteAction.X, RouteAction.X, RouteAction.Invalid },
            			/*BFB*/ { RouteAction.InvL, RouteAction.InvR, RouteAction.Invalid, RouteAction.InvL, RouteAction.InvR, RouteAction.Invalid, RouteAction.InvL, RouteAction.InvR, RouteAction.Invalid, RouteAction.X, RouteAction.X, RouteAction.X, RouteAction.Invalid }
                    };

        //Ch2RouteActionArrayNormalMode(XducerGroupMapping, XducerGroupMapping)
        private static readonly RouteAction[,] Ch2RouteActionArrayNormalMode =
                new RouteAction[,]
            {
            			/*LfL*/ { RouteAction.Valid, RouteAction.Valid, RouteAction.Valid, RouteAction.Def, RouteAction.Valid, RouteAction.Invalid, RouteAction.Def, RouteAction.Valid, RouteAction.Invalid, RouteAction.Def, RouteAction.Valid, RouteAction.Invalid, RouteAction.LInv, RouteAction.LInv, RouteAction.LInv },
            			/*LfR*/ { RouteAction.Valid, RouteAction.Valid, RouteAction.Valid, RouteAction.Valid, RouteAction.Def, RouteAction.Invalid, RouteAction.Valid, RouteAction.Def, RouteAction.Invalid, RouteAction.Valid, RouteAction.Def, RouteAction.Invalid, RouteAction.RInv, RouteAction.RInv, RouteAction.RInv },
            			/*LfB*/ { RouteAction.Valid, RouteAction.Valid, RouteAction.Valid, RouteAction.Invalid, RouteAction.Invalid, RouteAction.Invalid, RouteAction.Invalid, RouteAction.Invalid, RouteAction.Invalid, RouteAction.Invalid, RouteAction.Invalid, RouteAction.Invalid, RouteAction.Invalid, RouteAction.Invalid, RouteAction.Invalid },
            			/*SpL*/ { RouteAction.Def, RouteAction.Valid, RouteAction.Invalid, RouteAction.Valid, RouteAction.Valid, RouteAction.Valid, RouteAction.Def, RouteAction.Valid, RouteAction.Invalid, RouteAction.Def, RouteAction.Valid, RouteAction.Invalid, RouteAction.LInv, RouteAction.LInv, RouteAction.LInv },
            			/*SpR*/ { RouteAction.Valid, RouteAction.Def, RouteAction.Invalid, RouteAction.Valid, RouteAction.Valid, RouteAction.Valid, RouteAction.Valid, RouteAction.Def, RouteAction.Invalid, RouteAction.Valid, RouteAction.Def, RouteAction.Invalid, RouteAction.RInv, RouteAction.RInv, RouteAction.RInv },
            			/*SpB*/ { RouteAction.Invalid, RouteAction.Invalid, RouteAction.Invalid, RouteAction.Valid, RouteAction.Valid, RouteAction.Valid, RouteAction.Invalid, RouteAction.Invalid, RouteAction.Invalid, RouteAction.Invalid, RouteAction.Invalid, RouteAction.Invalid, RouteAction.Invalid, RouteAction.Invalid, RouteAction.Invalid },
            			/*InL*/ { RouteAction.Def, RouteAction.Valid, RouteAction.Invalid, RouteAction.Def, RouteAction.Valid, RouteAction.Invalid, RouteAction.Valid, RouteAction.Valid, RouteAction.Valid, RouteAction.Def, RouteAction.Valid, RouteAction.Invalid, RouteAction.LInv, RouteAction.LInv, RouteAction.LInv },
            			/*InR*/ { RouteAction.Valid, RouteAction.Def, RouteAction.Invalid, RouteAction.Valid, RouteAction.Def, RouteAction.Invalid, RouteAction.Valid, RouteAction.Valid, RouteAction.Valid, RouteAction.Valid, RouteAction.Def, RouteAction.Invalid, RouteAction.RInv, RouteAction.RInv, RouteAction.RInv },
            			/*InB*/ { RouteAction.Invalid, RouteAction.Invalid, RouteAction.Invalid, RouteAction.Invalid, RouteAction.Invalid, RouteAction.Invalid, RouteAction.Valid, RouteAction.Valid, RouteAction.Valid, RouteAction.Invalid, RouteAction.Invalid, RouteAction.Invalid, RouteAction.Invalid, RouteAction.Invalid, RouteAction.Invalid },
            			/*BML*/ { RouteAction.Def, RouteAction.Valid, RouteAction.Invalid, RouteAction.Def, RouteAction.Valid, RouteAction.Invalid, RouteAction.Def, RouteAction.Valid, RouteAction.Invalid, RouteAction.Valid, RouteAction.Same, RouteAction.Invalid, RouteAction.X, RouteAction.X, RouteAction.X },
            			/*BMR*/ { RouteAction.Valid, RouteAction.Def, RouteAction.Invalid, RouteAction.Valid, RouteAction.Def, RouteAction.Invalid, RouteAction.Valid, RouteAction.Def, RouteAction.Invalid, RouteAction.Same, RouteAction.Valid, RouteAction.Invalid, RouteAction.X, RouteAction.X, RouteAction.X },
            			/*BMB*/ { RouteAction.Invalid, RouteAction.Invalid, RouteAction.Invalid, RouteAction.Invalid, RouteAction.Invalid, RouteAction.Invalid, RouteAction.Invalid, RouteAction.Invalid, RouteAction.Invalid, RouteAction.Invalid, RouteAction.Invalid, RouteAction.Invalid, RouteAction.X, RouteAction.X, RouteAction.X },
            			/*BFL*/ { RouteAction.ZipL, RouteAction.ZipR, RouteAction.Invalid, RouteAction.ZipL, RouteAction.ZipR, RouteAction.Invalid, RouteAction.ZipL, RouteAction.ZipR, RouteAction.Invalid, RouteAction.X, RouteAction.X, RouteAction.X, RouteAction.Invalid, RouteAction.Invalid, RouteAction.Invalid }
            };

        /// <summary>
        /// Returns the action for channel 1 routed to requestedRoutingSide while channel 2 stays on
        /// its own output and ear. Any output without a transducer group throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public static RouteAction RouteActionsCh1( EarSide requestedRoutingSide, OutputChannel outputChannel1, OutputChannel outputChannel2, bool doAutoEarSwitch )
        {
            // Channel 1 is mapped with its requested side, so Both can select the Both row.
            int lOutputToXducerGroup1 = RoutingRestrictions.OutputToXducerGroup(outputChannel1 , requestedRoutingSide, false);
            // Ch2 outputs are constrained to be a single earside, and the earside doesn't matter for determining
            // Ch1 stim route action
            int lOutputToXducerGroup2 = RoutingRestrictions.OutputToXducerGroup(outputChannel2, outputChannel2.GetEarSide(), true);
            // The row is channel 1's group and ear, and the column is channel 2's. An index beyond
            // the table bounds throws IndexOutOfRangeException.
            RouteAction lCh1RAct = Ch1RoutingRouteActionArrayNormalMode[lOutputToXducerGroup1, lOutputToXducerGroup2] ;

            // With ear switching on, a Valid result can be downgraded to Def. Any other result is
            // returned unchanged.
            if (doAutoEarSwitch)
            {
                if (lCh1RAct == RouteAction.Valid)
                {
                    // check the route action for the other ear side;
                    // if that is valid as well, the default route is used
                    EarSide lOtherEarSide = ( requestedRoutingSide == EarSide.Left) ? EarSide.Right : EarSide.Left;
                    // Only the column is recomputed for the other ear. The channel 1 row stays as
                    // requested.
                    lOutputToXducerGroup2 = RoutingRestrictions.OutputToXducerGroup(outputChannel2, lOtherEarSide, true);
                    RouteAction lCh1RActOtherEarSide = Ch1RoutingRouteActionArrayNormalMode[lOutputToXducerGroup1, lOutputToXducerGroup2];
                    // A result of Def here means the route is allowed on both ears, so the caller
                    // should use the default routing rather than the explicit side.
                    if (lCh1RActOtherEarSide == RouteAction.Valid)
                    {
                        lCh1RAct = RouteAction.Def;
                    }
                }
            }
            // The result is either the table entry or Def, which comes only from the auto ear
            // switch path.
            return lCh1RAct;
        }

        /// <summary>
        /// Returns the action for channel 2 routed to requestedRoutingSide while channel 1 stays on
        /// its own output and ear. The same ArgumentOutOfRangeException rules apply as for channel
        /// 1.
        /// </summary>
        public static RouteAction RouteActionsCh2( EarSide requestedRoutingSide, OutputChannel outputChannel1, OutputChannel outputChannel2, bool doAutoEarSwitch )
        {
            // Ch1 outputs are constrained to be a single earside, and the earside doesn't matter for determining
            // Ch2 stim route action
            int lOutputToXducerGroup1 = RoutingRestrictions.OutputToXducerGroup(outputChannel1, outputChannel1.GetEarSide(), true);
            // Channel 2 uses the requested side and may take the Both entry of its group.
            int lOutputToXducerGroup2 = RoutingRestrictions.OutputToXducerGroup(outputChannel2, requestedRoutingSide, false );
            // The row is channel 1's group and the column is channel 2's, the same orientation as
            // the channel 1 table.
            RouteAction lCh2RAct = Ch2RouteActionArrayNormalMode[lOutputToXducerGroup1, lOutputToXducerGroup2] ;

            // This mirrors the channel 1 logic: a Valid result may become Def, and every other
            // action passes through unchanged.
            if (doAutoEarSwitch)
            {
                if (lCh2RAct == RouteAction.Valid)
                {
                    // check the route action for the other ear side;
                    // if that is valid as well, the default route is used
                    EarSide lOtherEarSide = ( requestedRoutingSide == EarSide.Left) ? EarSide.Right : EarSide.Left;
                    lOutputToXducerGroup1 = RoutingRestrictions.OutputToXducerGroup(outputChannel1, lOtherEarSide, true);
                    RouteAction lCh2RActOtherEarSide = Ch2RouteActionArrayNormalMode[lOutputToXducerGroup1, lOutputToXducerGroup2];
                    // The downgrade to Def happens only when the second lookup is also Valid.
                    if (lCh2RActOtherEarSide == RouteAction.Valid)
                    {
                        lCh2RAct = RouteAction.Def;
                    }
                }
            }
            // The value returned is either the table entry or Def.
            return lCh2RAct;
        }

    }
}
