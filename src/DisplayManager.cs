/*
 * Builds and drives a flight display made of three scrolling scales (speed, altitude and pitch)
 * plus roll and yaw indicators. Initialize fills each scale's holder with cloned label rows and
 * sizes the holder to fit, using row steps that depend on the GameManager's unit setting.
 * UpdateDisplay then shifts the holders and rotates the indicator transforms from the current
 * flight values. Initialize should run once before UpdateDisplay, because each run adds more
 * clones and lowers the speed holder's spacing again.
 */
using UnityEngine;
using UnityEngine.UI;

public class DisplayManager : MonoBehaviour {

    [SerializeField]
    private Gradations gradationSpeed;
    [SerializeField]
    private Gradations gradationAltitude;
    [SerializeField]
    private Gradations gradationPitch;

    [SerializeField]
    private Transform rollHolder;
    [SerializeField]
    private Transform yawHolder;

    /// <summary>
    /// Factors that scale the speed step for non-metric settings in GetSpeedStep; footConverter
    /// turns 300 feet into the metre step used by GetAltitudeStep.
    /// </summary>
    private float mileConverter = 1.621371f;
    private float nauticalMileConverter = 1.539957f;

    private float footConverter = 3.28084f;

    public void Initialize () {
        // Speed gets a row every 50 up to 2500, altitude every 100 up to 25000, and pitch rows 50
        // units apart covering 180 degrees.
        SetSpeedGradations(gradationSpeed.holder, gradationSpeed.prefab, 50, 2500);
        SetAltitudeGradations(gradationAltitude.holder, gradationAltitude.prefab, 100, 25000);
        SetPitchGradations(gradationPitch.holder, gradationPitch.prefab, 50, 180);
    }

    void SetSpeedGradations(Transform holder, GameObject obj, int step, int limit) {

        // The step is the pixel gap per row and depends on units: with a step of 50 it is 50 in
        // metric, (int)(50 * 1.621371) = 81 in imperial, and (int)(50 * 1.539957) = 76 otherwise.
        var localStep = GetSpeedStep(step);
        RectTransform holderRect = holder.GetComponent<RectTransform>();
        VerticalLayoutGroup holderLayout = holder.GetComponent<VerticalLayoutGroup>();
        // The new spacing is based on the current spacing, so calling this twice lowers it by 4.
        holderLayout.spacing = holderLayout.spacing - 2;

        // The template's label is set to "0" before cloning, so it stays as the zero row and the
        // clones start with that text until they are overwritten.
        obj.transform.GetChild(0).GetComponent<Text>().text = "0";

        int times = limit / step;
        // With limit 2500 and step 50 there are 50 clones; in metric the height is 50 * 50 + 51 *
        // 7 = 2857, which makes room for the template row as well.
        float height = times * localStep + (times + 1) * 7;

        holderRect.sizeDelta = new Vector2(holderRect.sizeDelta.x, height);
        
        for (int i = 0; i < times; i++)
        {
            GameObject clone = Instantiate(obj);
            clone.transform.SetParent(holder, false);
            clone.transform.GetChild(0).GetComponent<Text>().text = ((i + 1) * step).ToString();
            // Each clone is moved to the front of the list, so the last and largest value ends up
            // at the top of the vertical layout.
            clone.transform.SetAsFirstSibling();
        }
    }

    void SetAltitudeGradations(Transform holder, GameObject obj, int step, int limit)
    {

        float localStep = GetAltitudeStep(step);
        RectTransform holderRect = holder.GetComponent<RectTransform>();
        VerticalLayoutGroup holderLayout = holder.GetComponent<VerticalLayoutGroup>();
        // In metric the step is 100, so the spacing is 43. In other units the step is (int)(300 /
        // 3.28084) = 91, so the spacing is 45.5 - 7 = 38.5, because the step is a float.
        holderLayout.spacing = (localStep / 2) - 7;

        obj.transform.GetChild(0).GetComponent<Text>().text = "0";

        int times = limit / step;
        float height = times * localStep + (times + 1) * 7;

        holderRect.sizeDelta = new Vector2(holderRect.sizeDelta.x, height);

        for (int i = 0; i < times; i++)
        {
            GameObject clone = Instantiate(obj);
            clone.transform.SetParent(holder, false);
            if (Singleton<GameManager>.Instance.SettingsManager.Metric == Metrics.Metric)
            {
                clone.transform.GetChild(0).GetComponent<Text>().text = ((i + 1) * step).ToString();
            }
            else
            {
                // Outside metric each row stands for 300 feet, so the labels read 300, 600 and so
                // on, no matter what the step argument is.
                clone.transform.GetChild(0).GetComponent<Text>().text = ((i + 1) * 300).ToString();
            }
            clone.transform.SetAsFirstSibling();
        }
    }

    void SetPitchGradations(Transform holder, GameObject obj, int step, int limit)
    {

        var localStep = step;
        // The pitch scale has a row every 5 degrees, and the spacing follows the 50-unit step,
        // which gives 10 units per degree. UpdateDisplay's pitch * 10 offset relies on that ratio.
        var degreesPerRow = 5;
        RectTransform holderRect = holder.GetComponent<RectTransform>();
        VerticalLayoutGroup holderLayout = holder.GetComponent<VerticalLayoutGroup>();
        holderLayout.spacing = localStep - 2;

        obj.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = "5";
        obj.transform.GetChild(1).GetChild(0).GetComponent<Text>().text = "5";

        // The template itself is moved to the front so that it becomes the "5" row that the two
        // halves of the scale meet at.
        obj.transform.SetAsFirstSibling();

        // 180 / 5 gives 36 rows, and the height is 36 * 50 + 37 * 2 = 1874.
        int times = limit / degreesPerRow;
        float height = times * localStep + (times + 1) * 2;

        holderRect.sizeDelta = new Vector2(holderRect.sizeDelta.x, height);

        // The loop starts at 1 because the template already acts as the first row, so it makes 35
        // clones.
        for (int i = 1; i < times; i++)
        {
            GameObject clone = Instantiate(obj);
            clone.transform.SetParent(holder, false);
            // Clones 1 to 17 are labelled 10 to 90 and placed in front, so 90 ends up at the top.
            // Clones 18 to 35 restart at 5 and climb to 90 at the end, which mirrors the scale
            // below the template.
            if (i < 18)
            {
                clone.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = ((i + 1) * degreesPerRow).ToString();
                clone.transform.GetChild(1).GetChild(0).GetComponent<Text>().text = ((i + 1) * degreesPerRow).ToString();
                clone.transform.SetAsFirstSibling();
            }
            else
            {
                clone.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = (((i - 18) + 1) * degreesPerRow).ToString();
                clone.transform.GetChild(1).GetChild(0).GetComponent<Text>().text = (((i - 18) + 1) * degreesPerRow).ToString();

                clone.transform.SetAsLastSibling();
            }
        }
    }

    /// <summary>
    /// Only the enum checks choose the branch: any setting that is neither Metric nor Imperial uses
    /// the nautical factor. Casting to int drops the fraction.
    /// </summary>
    private int GetSpeedStep(float speed)
    {
        if (Singleton<GameManager>.Instance.SettingsManager.Metric == Metrics.Metric)
        {
            return (int)speed;
        }
        else if (Singleton<GameManager>.Instance.SettingsManager.Metric == Metrics.Imperial)
        {
            return (int)(speed * mileConverter);
        }
        else
        {
            return (int)(speed * nauticalMileConverter);
        }

    }

    private int GetAltitudeStep(float altitude)
    {
        if (Singleton<GameManager>.Instance.SettingsManager.Metric == Metrics.Metric)
        {
            return (int)altitude;
        }
        else
        {
            // The argument is ignored here, and every non-metric setting gets the fixed 300-foot
            // step of 91.
            return (int)(300 / footConverter);
        }

    }

    public void ShowDislpay(bool value)
    {
        gameObject.SetActive(value);
    }

    public void UpdateDisplay(float speed, float altitude, float pitch, float yaw, float roll)
    {
        // Both parts of the readout come from GeneralFunctions; the empty string only forces
        // string concatenation.
        gradationSpeed.indicatorText.text = GeneralFunctions.GetSpeed(speed) + "" + GeneralFunctions.GetSpeedUnit();
        gradationAltitude.indicatorText.text = GeneralFunctions.GetAltitude(altitude) + "" + GeneralFunctions.GetAltitudeUnit();
        // The speed tape moves down by the converted speed, while the altitude tape moves by half
        // the raw altitude.
        gradationSpeed.holder.transform.localPosition = new Vector3(gradationSpeed.holder.transform.localPosition.x, -GeneralFunctions.GetSpeed(speed), gradationSpeed.holder.transform.localPosition.z);
        gradationAltitude.holder.transform.localPosition = new Vector3(gradationAltitude.holder.transform.localPosition.x, -altitude / 2, gradationAltitude.holder.transform.localPosition.z);
        gradationPitch.holder.transform.localPosition = new Vector3(gradationPitch.holder.transform.localPosition.x, pitch * 10 , gradationPitch.holder.transform.localPosition.z);
        // Roll tilts the pitch holder's parent and rollHolder around Z; yaw only turns yawHolder.
        // The X and Y angles are kept as they are.
        gradationPitch.holder.parent.transform.localEulerAngles = new Vector3(gradationPitch.holder.parent.transform.localEulerAngles.x, gradationPitch.holder.parent.transform.localEulerAngles.y, roll);
        rollHolder.localEulerAngles = new Vector3(rollHolder.localEulerAngles.x, rollHolder.localEulerAngles.y, roll);
        yawHolder.localEulerAngles = new Vector3(yawHolder.localEulerAngles.x, yawHolder.localEulerAngles.y, yaw);
    }

    /// <summary>
    /// Groups a scale's row container, the row template to clone, and the text that shows the
    /// current value.
    /// </summary>
    [System.Serializable]
    public struct Gradations
    {
        public Transform holder;
        public GameObject prefab;
        public Text indicatorText;
    }
}
