/*
 * Sky cloud layer whose four segments each hold a CloudsController. It pins its vertical limits
 * and fans alpha out to the segments. It can also take over the horizontal shift and cloud layout
 * of a previous cloud layer, so clouds do not jump when the biome set changes.
 */
using UnityEngine;

namespace WELDAZO.Terraria.Client.Parallax {
  public class CloudsParallaxElement : ParallaxTransformElement {
    private CloudsController[] _clouds = new CloudsController[4];
    protected override void Awake() {
      base.Awake();
      for (var i = 0; i < 4; i++) {
        _clouds[i] = Segments[i].GetComponent<CloudsController>();
      }
    }

    /// <summary>
    /// The argument is ignored; cloud limits are always 975 to 1100.
    /// </summary>
    public override void SetMinLimit(float minY) {
      base.SetMinLimit(975f);
    }
    
    public override void SetMaxLimit(float maxY) {
      base.SetMaxLimit(1100f);
    }

    public override void SetAlpha(float alpha) {
      for (var i = 0; i < _clouds.Length; i++)
      {
        _clouds[i].SetAlpha(alpha);
      }
    }

    /// <summary>
    /// With an element, its shift is wrapped by 34 before being added, and each segment copies the
    /// matching segment's positions. With null, every segment scatters its clouds at random.
    /// </summary>
    public void UpdateCloudsPositions(CloudsParallaxElement cloudsElement ) {
      if (cloudsElement != null) {
        AddShift(cloudsElement.UnconditionalShift % 34f);
      }
      for (var i = 0; i < _clouds.Length; i++) {
        _clouds[i].UpdateCloudsPositions(cloudsElement?._clouds[i].CloudsPositions);
      }
    }
  }
}
