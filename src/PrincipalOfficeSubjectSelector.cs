/*
 * Subject selector that allows hovering only over zones that the base selector accepts and that
 * OfficeUtils identifies as the principal's office.
 */
using Common;
using UnityEngine;

namespace Game {

  public class PrincipalOfficeSubjectSelector : ZoneLinkSubjectSelector {

    public PrincipalOfficeSubjectSelector(ZoneLinkHandlerStrategy strategy, ZoneType zoneType, Camera referenceCamera, ZoneLinkColors colors) : base(strategy, zoneType, referenceCamera, colors) {
    }

    protected override bool CanHover(Zone zone) {
      if (!base.CanHover(zone)) {
        return false;
      }
      return OfficeUtils.IsPrincipalsOffice(zone);
    }

  }

}
